using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Paises donde el Socio opera. Se usa para el mapeo
    /// (Mapping) de acuerdo a la tabla mmt_socio_pais_opera de la base de datos P41MARKETING
    /// </summary>
    [Table(Name = "MMT_SOCIO_PAIS_OPERA")]
    public class MmtSocioPaisOpera
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_PAIS_OPERA", IsDbGenerated = false, DbType = "Int")]
        public int IdPaisOpera
        {
            get;
            set;
        }

        /// <summary>
        /// Fk Pais
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_PAIS", IsDbGenerated = false, DbType = "string")]
        public string IdPais
        {
            get;
            set;
        }

        /// <summary>
        /// Direccion del Pais
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "DIRECCION", IsDbGenerated = false, DbType = "string")]
        public string Direccion
        {
            get;
            set;
        }

        /// <summary>
        /// Numero de Telefono
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NUMERO_TELEFONO", IsDbGenerated = false, DbType = "string")]
        public string NumeroTelefono
        {
            get;
            set;
        }

        /// <summary>
        /// Nombre de la Persona de Contacto
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NOMBRE_CONTACTO", IsDbGenerated = false, DbType = "string")]
        public string NombreContacto
        {
            get;
            set;
        }

        /// <summary>
        /// Descripcion de la Operacion del socio
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "DESCRIPCION_OPERACION", IsDbGenerated = false, DbType = "string")]
        public string DescripcionOperacion
        {
            get;
            set;
        }

        /// <summary>
        /// Usuario que ingreso el Registro
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa
        {
            get;
            set;
        }

        /// <summary>
        /// Usuario que Modifica el Registro
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica
        {
            get;
            set;
        }

        /// <summary>
        ///  Fecha de Modificacion
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica
        {
            get;
            set;
        }

        /// <summary>
        /// Nombre del Pais.
        /// Columna utilizada para queries
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NOMBRE_PAIS", IsDbGenerated = false, DbType = "string", IsDiscriminator = true)]
        public string NombrePais
        {
            get;
            set;
        }

        /// <summary>
        /// Fk Socio
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio
        {
            get;
            set;
        }

        /// <summary>
        /// Inicializa los variables a ser utilizados.
        /// </summary>
        private void Inicializa()
        {
            IdPais                  = string.Empty;
            NombrePais              = string.Empty;
            Direccion               = string.Empty;
            NumeroTelefono          = string.Empty;
            DescripcionOperacion    = string.Empty;
            UsuarioIngresa          = string.Empty;
            UsuarioModifica         = string.Empty;
            FechaModifica           = DateTime.MinValue;            
            NombreContacto          = string.Empty;
            IdSocio                 = 0;
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtSocioPaisOpera()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar país en donde el socio opera.
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement(true);
        }

        /// <summary>
        /// Metodo para actualizar el país en donde el socio opera.
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Actualiza el campo Estado_registro, para inactivar el registro de P41Marketing
        /// </summary>
        public void Anular(string pUsuario)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Update mmt_socio_pais_opera");
            query.Append(" set estado_registro = 'N'");
            query.Append(" ,usuario_anulacion = :usuario");
            query.Append(" ,fecha_anulacion = sysdate");
            query.Append(" Where pk_pais_opera = :id");

            DBCommand.SqlCommand(query.ToString())
               .AddParameter(":usuario", DbType.String, pUsuario)
               .AddParameter(":id", DbType.String, IdPaisOpera)
               .ExecuteNonQuery();
        }

        /// <summary>
        /// Obtener los Paises donde opera el Socio.
        /// </summary>
        /// <param name="pIdSocio">Id del Socio</param>
        /// <returns>Listado de los Paises donde opera el Socio.</returns>
        public static List<MmtSocioPaisOpera> Obtener(int pIdSocio)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Select sp.pk_pais_opera,");
            query.Append(" sp.fk_pais,");
            query.Append(" sp.direccion,");
            query.Append(" sp.numero_telefono,");
            query.Append(" sp.nombre_contacto,");
            query.Append(" sp.descripcion_operacion,");
            query.Append(" p.descripcion nombre_pais");
            query.Append(" from mmt_socio_pais_opera sp, mmt_pais p");
            query.Append(" where sp.fk_socio = " + pIdSocio);
            query.Append(" And sp.estado_registro = 'A'");
            query.Append(" And sp.fk_pais = p.pais");
            query.Append(" order by p.descripcion");

            return new MmtSocioPaisOpera().Get<MmtSocioPaisOpera>(query.ToString());
        }
    }
}
