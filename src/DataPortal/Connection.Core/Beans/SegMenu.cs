/*
 * Lists the root menu entries a role can see, each with its linked form, by joining SEG_MENU,
 * SEG_ACCESO and SEG_FORMULARIO. The bean also maps SEG_MENU rows for insert, update and delete
 * through SQLBuild. The form id, form name, image path and product-profile id are mapped with
 * UpdateCheck.Never and IsDiscriminator. In Obtener these values come from the joined form table.
 */
using System;
using System.Data.Linq.Mapping;
using SIE.Tools;
using System.Collections.Generic;
using System.Text;

namespace Connecting.Core
{
    [Table(Name="SEG_MENU")]
    public class SegMenu
    {
        [Column(Name="PK_MENU",DbType="int", IsPrimaryKey=true)]
        public Int32 IdMenu { get; set; }

        [Column(Name="DESCRIPCION_MENU",DbType="string", IsPrimaryKey=false)]
        public String DescripcionMenu { get; set; }

        [Column(Name="USUARIO_INGRESA",DbType="string", IsPrimaryKey=false, UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        /// <summary>
        /// Like the next three properties, this is read from seg_formulario in Obtener, not from
        /// seg_menu.
        /// </summary>
        [Column(Name = "PK_FORMULARIO", DbType = "int", IsPrimaryKey = false, UpdateCheck = UpdateCheck.Never, IsDiscriminator = true)]
        public Int32 IdFormulario { get; set; }


        [Column(Name = "NOMBRE_FORMULARIO", DbType = "string", IsPrimaryKey = false, UpdateCheck = UpdateCheck.Never, IsDiscriminator = true)]
        public String NombreFormulario { get; set; }


        [Column(Name = "PATH_IMAGEN", DbType = "string", IsPrimaryKey = false, UpdateCheck = UpdateCheck.Never, IsDiscriminator = true)]
        public String PathImagen { get; set; }

        [Column(Name = "ID_PERFIL_PRODUCTO", DbType = "int", IsPrimaryKey = false, UpdateCheck = UpdateCheck.Never, IsDiscriminator = true)]
        public Int32 IdPerfilProducto { get; set; }

        /// <summary>
        /// This is the English counterpart of DescripcionMenu, read from m.descripcion_menu_en.
        /// </summary>
        [Column(Name = "DESCRIPCION_MENU_EN", DbType = "string", IsPrimaryKey = false)]
        public String DescripcionMenuIngles { get; set; }

        /// <summary>
        /// Every property is set here, so an instance that was never read from the database has
        /// zeros and empty strings.
        /// </summary>
        private void Inicializa()
        {
            IdMenu = 0;
            DescripcionMenu = "";
            UsuarioIngresa = "";
            IdFormulario = 0;
            NombreFormulario = string.Empty;
            PathImagen = string.Empty;
            IdPerfilProducto = 0;
            DescripcionMenuIngles = string.Empty;
        }

        public SegMenu()
        {
            Inicializa();
        }

        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }

        /// <summary>
        /// The join is written as comma-separated tables with the join conditions in WHERE, so a
        /// menu appears once for each root access row of the role.
        /// </summary>
        public static List<SegMenu> Obtener(int pIdRol)
        {
            StringBuilder lstrBuilder = new StringBuilder();
            lstrBuilder.Append(" select m.pk_menu");
            lstrBuilder.Append(" ,m.descripcion_menu");
            lstrBuilder.Append(" ,f.pk_formulario");
            lstrBuilder.Append(" ,f.nombre_formulario");
            lstrBuilder.Append(" ,f.path_imagen");
            lstrBuilder.Append(" ,f.id_perfil_producto");
            lstrBuilder.Append(" ,m.descripcion_menu_en");
            lstrBuilder.Append(" From seg_menu m, seg_acceso a, seg_formulario f");
            lstrBuilder.Append(" Where m.pk_menu = a.pk_fk_menu");
            lstrBuilder.Append(" And a.pk_fk_formulario = f.pk_formulario");
            // The role id is appended as digits, e.g. role 3 gives "And a.pk_fk_rol = 3".
            lstrBuilder.Append(" And a.pk_fk_rol = " + pIdRol);
            // Only root ('S') access rows count here; the non-root forms under a menu come from
            // SegAcceso.Obtener.
            lstrBuilder.Append(" And a.es_raiz = 'S'");
            // A fixed set of menu keys is left out of the result for every role.
            lstrBuilder.Append(" And m.pk_menu not in (5,6,7,8,9,14,3)");
            // The SQL decides the list order through m.Orden, a column that this bean does not
            // map.
            lstrBuilder.Append(" Order by m.Orden");

            return SQLBuild.Get<SegMenu>(new SegMenu(), lstrBuilder.ToString());
        }
    }
}
