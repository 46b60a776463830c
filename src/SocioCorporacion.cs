/*
 * Maps one row of MMT_SOCIO_CORPORACION, a corporation name linked to a socio by FK_SOCIO, and
 * stores it through SQLBuild and DBCommand. Insertar and Actualizar hand the whole object to
 * SQLBuild, which reads the Table and Column attributes. Anular and Obtener send hand-written SQL
 * instead. Rows are never deleted here: Anular sets estado_registro to 'N', and Obtener returns
 * only rows still marked 'A', so a cancelled corporation drops out of every list built from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    [Table(Name = "MMT_SOCIO_CORPORACION")]
    public class SocioCorporacion
    {
        [Column(Name = "PK_SOCIO_CORPORACION", DbType = "int", IsDbGenerated = false, IsPrimaryKey = true)]
        public int IdSocioCorporacion { get; set; }

        [Column(Name = "FK_SOCIO", DbType = "int", IsDbGenerated = false, IsPrimaryKey = false)]
        public int IdSocio { get; set; }

        [Column(Name = "NOMBRE_CORPORACION", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string NombreCorporacion { get; set; }

        [Column(Name = "USUARIO_INGRESA", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false, UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(Name = "USUARIO_MODIFICA", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string UsuarioModifica { get; set; }

        [Column(Name = "FECHA_MODIFICA", DbType = "datetime", IsDbGenerated = false, IsPrimaryKey = false)]
        public DateTime FechaModifica { get; set; }
        
        /// <summary>
        /// Gives every mapped property a non-null default, so a new instance has empty strings,
        /// zero keys and DateTime.MinValue as the "not set" modification date.
        /// </summary>
        private void Inicializa()
        {
            IdSocioCorporacion = 0;
            IdSocio = 0;
            NombreCorporacion = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
        }

        public SocioCorporacion()
        {
            Inicializa();
        }

        /// <summary>
        /// The second argument true goes to SQLBuild as given; SegUsuarioExterno.Insertar passes
        /// false for the same parameter.
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        /// <summary>
        /// Soft-deletes the row whose key is IdSocioCorporacion, so that key must already be set.
        /// It marks the row 'N' and records pUsuario with the database clock's sysdate.
        /// </summary>
        public void Anular(string pUsuario)
        {
            var sb = new StringBuilder();
            sb.Append(" Update mmt_socio_corporacion");
            sb.Append(" set estado_registro = 'N'");
            sb.Append(" ,usuario_anula = :usuario");
            sb.Append(" ,fecha_anula = sysdate");
            sb.Append(" Where pk_socio_corporacion = :id");
            DBCommand.SqlCommand(sb.ToString())
                    .AddParameter(":usuario", DbType.String, pUsuario)
                    .AddParameter(":id", DbType.String, IdSocioCorporacion).ExecuteNonQuery();
        }

        /// <summary>
        /// Lists the active corporations of one socio, ordered by name. Only the key, socio and
        /// name columns are selected.
        /// </summary>
        public static List<SocioCorporacion> Obtener(int pIdSocio)
        {
            var sb = new StringBuilder();
            sb.Append(" Select pk_socio_corporacion,");
            sb.Append(" fk_socio,");
            sb.Append(" nombre_corporacion");
            sb.Append(" from MMT_SOCIO_CORPORACION");
            sb.Append(string.Format(" Where fk_socio = {0}", pIdSocio));
            // 'A' is the active mark that pairs with the 'N' written by Anular.
            sb.Append(" And estado_registro = 'A'");
            sb.Append(" order by nombre_corporacion");
            return SQLBuild.Get<SocioCorporacion>(new SocioCorporacion(), sb.ToString());
        }
    }
}
