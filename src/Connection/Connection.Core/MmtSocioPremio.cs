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
    /// Premio del Socio. Se usa para el mapeo
    /// (Mapping) de acuerdo a la tabla mmt_socio_premio de la base de datos P41MARKETING
    /// </summary>
    [Table(Name = "MMT_SOCIO_PREMIO")]
    public class MmtSocioPremio
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_SOCIO_PREMIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocioPremio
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
        /// Nombre del Premio
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NOMBRE_PREMIO", IsDbGenerated = false, DbType = "string")]
        public string NombrePremio
        {
            get;
            set;
        }

        /// <summary>
        /// Institucion que otorgó el premio
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "INSTITUCION_OTORGA", IsDbGenerated = false, DbType = "string")]
        public string InstitucionOtorga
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
        /// Inicializa los variables a ser utilizados.
        /// </summary>
        private void Inicializa()
        {
            IdSocioPremio       = 0;
            IdSocio             = 0;
            NombrePremio        = string.Empty;
            InstitucionOtorga   = string.Empty;
            UsuarioIngresa      = string.Empty;
            UsuarioModifica     = string.Empty;
            FechaModifica       = DateTime.MinValue;
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtSocioPremio()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar Premios del Socio.
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement(true);
        }

        /// <summary>
        /// Metodo para actualizar el Premio del Socio.
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Actualiza el campo Estado, para inactivar el registro de P41Marketing
        /// </summary>
        public void Anular(string pUsuario)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Update mmt_socio_premio");
            query.Append(" set estado_registro = 'N'");
            query.Append(" ,usuario_anula = :usuario");
            query.Append(" ,fecha_anula = sysdate");
            query.Append(" Where pk_socio_premio = :id");

            DBCommand.SqlCommand(query.ToString())
               .AddParameter(":usuario", DbType.String, pUsuario)
               .AddParameter(":id", DbType.String, IdSocioPremio)
               .ExecuteNonQuery();
        }

        /// <summary>
        /// Obtener los Premios del Socio.
        /// </summary>
        /// <param name="pIdSocio">Id del Socio</param>
        /// <returns>Listado de los premios del Socio.</returns>
        public static List<MmtSocioPremio> Obtener(int pIdSocio)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Select pk_socio_premio,");
            query.Append(" fk_socio,");
            query.Append(" nombre_premio,");
            query.Append(" institucion_otorga");
            query.Append(" from MMT_SOCIO_PREMIO");
            query.Append(" where estado_registro = 'A'");
            query.Append(string.Format(" And fk_socio = {0}", pIdSocio));
            query.Append(" order by nombre_premio");

            return new MmtSocioPremio().Get<MmtSocioPremio>(query.ToString());
        }
    }    
}
