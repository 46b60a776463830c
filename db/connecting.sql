-- Configuration

create table mmt_configuracion (
    dias_vencimiento_clave integer,
    path_documentos_adjuntos varchar,
    smtp_server varchar,
    mail_from varchar,
    mail_from_password varchar,
    path_encabezado_correo varchar,
    path_pie_correo varchar,
    url_aplicacion varchar,
    match_por_pais varchar
);

create table mmt_perfil_producto (
    pk_perfil_producto integer primary key,
    nombre_perfil_producto varchar,
    nombre_perfil_prod_eng varchar,
    estado_registro varchar default 'A'
);

-- Users, roles, menus, access log

create table seg_usuario (
    pk_usuario varchar primary key,
    nombre_usuario varchar,
    correo_usuario varchar,
    clave varchar,
    fecha_expiracion timestamp(0),
    fecha_expiracion_clave timestamp(0),
    es_clave_temporal varchar,
    tipo_usuario integer,
    nit_crm varchar,
    fk_perfil integer,
    idioma integer,
    ultimo_acceso timestamp(0),
    activo varchar default 'S',
    nombre_estado varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table seg_usuario_ad (
    pk_usuario varchar primary key,
    nombre_usuario varchar,
    correo_usuario varchar,
    fecha_modifica timestamp(0)
);

create table seg_rol (
    pk_rol integer primary key,
    nombre_rol varchar,
    usuario_ingresa varchar,
    fecha_ingresa timestamp(0) default now()
);

create table seg_rol_usuario (
    pk_fk_rol integer,
    pk_fk_usuario varchar,
    usuario_ingresa varchar,
    primary key (pk_fk_rol, pk_fk_usuario)
);

create table seg_menu (
    pk_menu integer primary key,
    descripcion_menu varchar,
    descripcion_menu_en varchar,
    orden integer,
    usuario_ingresa varchar
);

create table seg_formulario (
    pk_formulario integer primary key,
    nombre_formulario varchar,
    descripcion_formulario varchar,
    descripcion_formulario_en varchar,
    path_imagen varchar,
    id_perfil_producto integer,
    usuario_ingresa varchar
);

create table seg_acceso (
    pk_fk_formulario integer,
    pk_fk_rol integer,
    pk_fk_menu integer,
    es_raiz varchar default 'N',
    usuario_ingresa varchar,
    primary key (pk_fk_formulario, pk_fk_rol, pk_fk_menu)
);

create table mmt_bitacora_acceso (
    id_perfil integer,
    fecha timestamp(0),
    tipo_acceso varchar
);

-- Socios

create sequence sec_id_perfil;

create table mmt_socio (
    pk_socio integer primary key,
    nit varchar,
    fecha_alta timestamp(0),
    fk_sector integer,
    fk_comision integer,
    pagina_web varchar,
    numeros_telefono varchar,
    anio_fundacion integer,
    numero_empleados integer,
    usuario_skype varchar,
    opera_otro_pais varchar,
    fk_pais_operacion varchar,
    direccion_operacion varchar,
    telefono_operacion varchar,
    contacto_operacion varchar,
    descripcion_operacion varchar,
    pertenece_a_corporacion varchar,
    nombre_corporacion varchar,
    exporta_actualmente varchar,
    descripcion_crecimiento_export varchar,
    otros_disponibilidad_adec_prod varchar,
    otros_innovacion varchar,
    otros_comprador_busca varchar,
    detalle_tipo_comprador_busca varchar,
    cliente_cto_inmediato varchar,
    avance_ingreso integer,
    fk_perfil_producto integer,
    fk_membresia integer,
    estado varchar default 'I',
    usuario_ingresa varchar,
    fecha_ingresa timestamp(0) default now(),
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_socio_crm (
    nit varchar,
    nombre_comercial varchar,
    razon_social varchar,
    correo varchar,
    codigo_sap varchar,
    comision varchar,
    sector varchar,
    comite varchar,
    telefono varchar,
    direccion varchar
);

create table mmt_comision_perfil_prod (
    comision varchar,
    id_perfil_prod integer
);

create table mmt_estado (
    estado varchar,
    nombre_estado varchar
);

create table mmt_membresia (
    id_membresia integer,
    nombre_membresia varchar
);

create table mmt_nota (
    pk_nota integer primary key,
    id_perfil integer,
    descripcion varchar,
    usuario_ingresa varchar,
    fecha_ingresa timestamp(0) default now(),
    estado_registro varchar default 'A'
);

create table mmt_socio_corporacion (
    pk_socio_corporacion integer primary key,
    fk_socio integer,
    nombre_corporacion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_socio_pais_exporta (
    pk_pais_exporta integer primary key,
    fk_pais varchar,
    fk_socio integer,
    producto varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_socio_mercado (
    pk_socio_mercado integer primary key,
    nombre_mercado varchar,
    fk_socio integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_socio_pais_opera (
    pk_pais_opera integer primary key,
    fk_pais varchar,
    fk_socio integer,
    direccion varchar,
    numero_telefono varchar,
    nombre_contacto varchar,
    descripcion_operacion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_socio_premio (
    pk_socio_premio integer primary key,
    fk_socio integer,
    nombre_premio varchar,
    institucion_otorga varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_socio_perfil_compr (
    fk_socio integer,
    fk_actividad_comercial integer,
    usuario_ingresa varchar,
    primary key (fk_socio, fk_actividad_comercial)
);

create table mmt_socio_mercado_contactar (
    pk_pais varchar,
    pk_socio integer,
    usuario_ingresa varchar,
    primary key (pk_pais, pk_socio)
);

create table mmt_innovacion (
    pk_innovacion integer primary key,
    nombre_innovacion varchar,
    estado_registro varchar default 'A'
);

create table mmt_socio_innovacion (
    fk_innovacion integer,
    fk_socio integer,
    descripcion varchar,
    usuario_ingresa varchar,
    usaurio_modifica varchar,
    fecha_modifica timestamp(0),
    primary key (fk_innovacion, fk_socio)
);

create table mmt_socio_disponibilidad (
    fk_disponibilidad integer,
    fk_socio integer,
    respuesta varchar,
    usuario_ingresa varchar,
    primary key (fk_disponibilidad, fk_socio)
);

create table mmt_socio_crecimiento (
    pk_socio_crecimiento integer primary key,
    fk_socio integer,
    fk_pais varchar,
    volumen integer,
    valor_porcentaje integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_socio_documento (
    pk_socio_documento integer primary key,
    fk_socio integer,
    descripcion varchar,
    ubicacion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create sequence sec_contacto;

create table mmt_contacto (
    pk_contacto integer primary key,
    id_perfil integer,
    fk_socio integer,
    fk_tipo_contacto varchar,
    nombre varchar,
    puesto varchar,
    correo varchar,
    correo_electronico varchar,
    telefono varchar,
    usuario_skype varchar,
    path_tarjeta varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_socio_certificacion (
    pk_socio_certificacion integer primary key,
    fk_socio integer,
    fk_certificacion integer,
    producto_certificado varchar,
    path_imagen varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

-- Compradores

create table mmt_comprador (
    pk_comprador integer primary key,
    nit varchar,
    nombre_empresa varchar,
    direccion varchar,
    pagina_web varchar,
    numero_telefono varchar,
    anio_fundacion integer,
    fk_pais varchar,
    numero_centros_distribucion integer,
    forma_importacion varchar,
    otra_actividad_comercial varchar,
    otra_forma_pago varchar,
    participacion_feria varchar,
    importa_productos varchar,
    importa_productos_ca varchar,
    otros_certificacion varchar,
    avance_ingreso integer,
    fk_membresia integer,
    estado varchar default 'I',
    usuario_ingresa varchar,
    fecha_ingresa timestamp(0) default now(),
    usuario_modifica varchar,
    fecha_modifica timestamp(0)
);

create table mmt_comprador_plazo_credito (
    pk_comprador_plazo_credito integer primary key,
    fk_comprador integer,
    fk_plazo_credito integer,
    descripcion varchar,
    fk_estado_registro varchar default 'A',
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_pago_proveedor (
    pk_pago_proveedor integer primary key,
    fk_comprador integer,
    fk_forma_pago integer,
    fk_proveedor integer,
    fk_plazo_credito integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_forma_pago (
    pk_comprador_forma_pago integer primary key,
    fk_comprador integer,
    fk_forma_pago integer,
    descripcion varchar,
    fk_estado_registro varchar default 'A',
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_importacion (
    pk_importacion integer primary key,
    fk_comprador integer,
    fk_pais varchar,
    producto varchar,
    cantidad varchar,
    frecuencia varchar,
    proveedor varchar,
    tipo_importacion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_distribucion (
    pk_distribucion integer primary key,
    fk_comprador integer,
    ubicacion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_distribuidor (
    pk_comprador_distribuidor integer primary key,
    fk_comprador integer,
    nombre varchar,
    telefono varchar,
    email varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_feria (
    pk_comprador_feria integer primary key,
    fk_comprador integer,
    nombre_feria varchar,
    anio integer,
    realizo_compras varchar,
    producto varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_contacto (
    pk_contacto integer primary key,
    fk_comprador integer,
    nombre varchar,
    puesto varchar,
    telefono varchar,
    email varchar,
    usuario_skype varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    fk_estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_certificacion (
    pk_comprador_certificacion integer primary key,
    fk_comprador integer,
    fk_certificacion integer,
    producto varchar,
    importancia varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_comprador_actividad (
    pk_actividad_comercial integer,
    pk_comprador integer,
    usuario_ingresa varchar,
    primary key (pk_actividad_comercial, pk_comprador)
);

-- Sector products and matching

create table mmt_manufactura (
    pk_manufactura integer primary key,
    fk_producto integer,
    fk_perfil integer,
    cantidad varchar,
    frecuencia_despacho varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_fruta (
    pk_fruta integer primary key,
    fk_producto integer,
    fk_perfil integer,
    estacionalidad varchar,
    fresco varchar,
    corte_fresco varchar,
    listo_comer varchar,
    pre_empacado varchar,
    empacado varchar,
    congelados varchar,
    preservados_enlatados varchar,
    organico varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_ornamental (
    pk_ornamental integer primary key,
    fk_producto integer,
    fk_perfil integer,
    estacionalidad varchar,
    capacidad_mes varchar,
    pk_detalle_ornamental integer,
    nombre_producto varchar,
    fk_socio integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_mueble (
    pk_mueble integer primary key,
    fk_producto integer,
    fk_perfil integer,
    estilo_clasico varchar,
    estilo_contemporaneo varchar,
    estilo_rustico varchar,
    madera_solida varchar,
    aglomerado varchar,
    bambu varchar,
    teka varchar,
    fibra_natural varchar,
    hierro varchar,
    sintetico varchar,
    otro varchar,
    acabado_alto varchar,
    acabado_intermedio varchar,
    acabado_medio varchar,
    acabado_sencillo varchar,
    volumen varchar,
    frecuencia varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_cafe (
    pk_cafe integer primary key,
    fk_producto integer,
    fk_perfil integer,
    produccion_anual varchar,
    disponible_export varchar,
    periodo_cosecha varchar,
    periodo_envio varchar,
    variedad varchar,
    tipo_cafe varchar,
    cliente varchar,
    altitud varchar,
    temperatura_ambiente varchar,
    precipitacion_anual varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0)
);

create table mmt_cafe_catacion (
    pk_cafe_catacion integer primary key,
    fk_socio integer,
    fragancia integer,
    sabor integer,
    sabor_residual integer,
    acidez integer,
    cuerpo integer,
    uniformidad integer,
    balance integer,
    tasa_limpia integer,
    dulzor integer,
    puntaje_catador integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_artesania (
    pk_artesania integer primary key,
    fk_producto integer,
    fk_perfil integer,
    textil varchar,
    madera varchar,
    cuero varchar,
    vidrio varchar,
    hierro_forjado varchar,
    fibra_natural varchar,
    material_reciclado varchar,
    hilo_plastico varchar,
    cereria varchar,
    estilo_clasico varchar,
    estilo_contemporaneo varchar,
    estilo_rustico varchar,
    acabado_alto varchar,
    acabado_medio varchar,
    acabado_sencillo varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_membresia_match (
    id_membresia_socio integer,
    id_membresia_comprador integer
);

-- Catalogs

create table mmt_pais (
    pais varchar primary key,
    descripcion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_producto (
    pk_producto integer primary key,
    nombre varchar,
    fk_tipo_producto integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_tipo_producto (
    pk_tipo_producto integer primary key,
    nombre varchar,
    fk_categoria_producto integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_categoria_producto (
    pk_categoria_producto integer primary key,
    nombre varchar,
    fk_perfil_producto integer,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_actividad_comercial (
    pk_actividad_comercial integer primary key,
    actividad_comercial varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_certificacion (
    pk_certificacion integer primary key,
    nombre_certificacion varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_forma_pago (
    pk_forma_pago integer primary key,
    nombre varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_plazo_credito (
    pk_plazo_credito integer primary key,
    nombre varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A',
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_distribuidor (
    pk_distribuidor integer primary key,
    nombre varchar,
    telefono varchar,
    direccion varchar,
    email varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_importadores (
    pk_importador integer primary key,
    nombre varchar,
    telefono varchar,
    correo_electronico varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_material (
    pk_material integer primary key,
    nombre varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

create table mmt_disponibilidad (
    pk_disponibilidad integer primary key,
    nombre_disponibilidad varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    estado_registro varchar default 'A'
);

create table mmt_perfil_comprador (
    pk_perfil_comprador integer primary key,
    descripcion varchar,
    estado_registro varchar default 'A'
);

create table mmt_proveedor (
    pk_proveedor integer primary key,
    nombre varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anula varchar,
    fecha_anula timestamp(0)
);

create table mmt_empresas (
    pk_empresa integer primary key,
    nombre varchar,
    direccion varchar,
    pagina_web varchar,
    telefono varchar,
    anio_fundacion integer,
    numero_empleados integer,
    skype_empresa varchar,
    usuario_ingresa varchar,
    usuario_modifica varchar,
    fecha_modifica timestamp(0),
    usuario_anulacion varchar,
    fecha_anulacion timestamp(0)
);

-- vuce10 exporters

create schema vuce10;

create table vuce10.vco01_exportador (
    exportador integer primary key,
    nombre varchar,
    direccion varchar,
    telefono varchar,
    nit varchar,
    estado_registro varchar default 'A'
);

create table vuce10.exp01_usuario_exportador (
    usuario varchar,
    exportador integer,
    estado_registro varchar default 'A'
);

-- Seed rows

insert into seg_rol (pk_rol, nombre_rol) values
    (1, 'Administrador'),
    (2, 'Socio'),
    (3, 'Comprador');

insert into mmt_perfil_producto (pk_perfil_producto, nombre_perfil_producto, nombre_perfil_prod_eng) values
    (1, 'Manufactura', 'Manufacturing'),
    (2, 'Agrícola', 'Agricultural'),
    (3, 'Ornamental', 'Ornamental'),
    (4, 'Mueble', 'Furniture'),
    (5, 'Café', 'Coffee'),
    (6, 'Artesanía', 'Handicrafts');

insert into mmt_estado (estado, nombre_estado) values
    ('I', 'En ingreso'),
    ('F', 'Finalizado'),
    ('A', 'Aprobado'),
    ('N', 'Anulado');

insert into mmt_configuracion (dias_vencimiento_clave, path_documentos_adjuntos, smtp_server, mail_from,
    mail_from_password, path_encabezado_correo, path_pie_correo, url_aplicacion, match_por_pais) values
    (30, '', '', '', '', '', '', '', 'N');
