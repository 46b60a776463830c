/*
 * Maps one buyer contact row of MMT_COMPRADOR_CONTACTO and carries its own persistence. Inserts
 * are handed to SQLBuild with the instance. The update, the soft delete and the per-buyer read are
 * hand-written parameterized SQL run through DBCommand. Keys are not database-generated, so
 * ObtenerNumeroMax or the int constructor prepares the next key from data the caller already
 * holds. Borrar never removes a row: it sets fk_estado_registro to 'B', and Obtener(int) keeps
 * only rows marked 'A', so a deleted contact drops out of later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIE.Tools;
using SIE.DataAccess;
using System.Data.Linq.Mapping;
using System.Data;
using System.Data.Common;

namespace Connecting.Core
{
    [Table(Name = "MMT_COMPRADOR_CONTACTO")]
    public class MmtCompradorContacto
    {
        /// <summary>
        /// The key is marked IsDbGenerated = false, so it must be assigned on the instance before
        /// Insertar.
        /// </summary>
        [Column(Name = "PK_CONTACTO", IsPrimaryKey = true, DbType = "int", IsDbGenerated = false)]
        public int IdContacto { get; set; }
        [Column(Name = "NOMBRE", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Nombre { get; set; }
        [Column(Name = "PUESTO", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Puesto { get; set; }
        [Column(Name = "TELEFONO", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Telefono { get; set; }
        [Column(Name = "EMAIL", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Email { get; set; }
        [Column(Name = "USUARIO_SKYPE", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioSkype { get; set; }
        [Column(Name = "FK_COMPRADOR", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int IdComprador { get; set; }
        /// <summary>
        /// UpdateCheck.Never is the LINQ to SQL mapping flag that leaves this column out of
        /// concurrency checks.
        /// </summary>
        [Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false, UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }
        [Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioModifica { get; set; }
        [Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaModifica { get; set; }
        [Column(Name = "USUARIO_ANULA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioAnulacion { get; set; }
        [Column(Name = "FECHA_ANULA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaAnulacion { get; set; }

        /// <summary>
        /// Resets every property so no string is null and dates start at DateTime.MinValue.
        /// Obtener(int) relies on this: when a date column is NULL, the MinValue set here is what
        /// remains.
        /// </summary>
        private void Inicializa()
        {
            IdContacto = 0;
            Nombre = string.Empty;
            Puesto = string.Empty;
            Telefono = string.Empty;
            Email = string.Empty;
            UsuarioSkype = string.Empty;
            IdComprador = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
        }

        public MmtCompradorContacto()
        {
            Inicializa();
        }

        /// <summary>
        /// Builds an empty contact whose key is one past the given counter; for example,
        /// pCorrelativo 7 gives IdContacto 8.
        /// </summary>
        public MmtCompradorContacto(int pCorrelativo)
        {
            Inicializa();
            IdContacto = pCorrelativo + 1;

        }

        /// <summary>
        /// Leaves this instance holding the next free key but returns the highest existing key. For
        /// example, keys {3, 9, 5} set IdContacto to 10 and return 9. An empty list sets IdContacto
        /// to 1 and returns 1, so only in that case does the return value equal the assigned key.
        /// </summary>
        public int ObtenerNumeroMax(List<MmtCompradorContacto> pContactos)
        {
            if (pContactos.Count > 0)
            {
                IdContacto = pContactos.Select(x => x.IdContacto).Max();
                int numero = IdContacto;
                IdContacto = numero + 1;

                return numero;
            }
            else
            {
                IdContacto = 1;
                return 1;
            }
        }

        /// <summary>
        /// Nothing here assigns IdContacto, so the instance must already carry its key, for example
        /// from ObtenerNumeroMax.
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }

        /// <summary>
        /// Rewrites the editable columns of the row whose pk_contacto equals IdContacto.
        /// fk_comprador, usuario_ingresa and the anula columns are not in the SET list and keep
        /// their stored values. FechaModifica is sent as the instance holds it, so a fresh instance
        /// would write DateTime.MinValue.
        /// </summary>
        public void Actualizar()
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Update MMT_COMPRADOR_CONTACTO");
            comandoSql.Append(" set ");
            comandoSql.Append(" nombre = :nombre,");
            comandoSql.Append(" puesto = :puesto,");
            comandoSql.Append(" telefono = :telefono,");
            comandoSql.Append(" email = :email,");
            comandoSql.Append(" usuario_skype = :usuario_skype,");
            comandoSql.Append(" usuario_modifica = :usuario_modifica,");
            comandoSql.Append(" fecha_modifica = :fecha_modifica");
            comandoSql.Append(" where pk_contacto = :idContacto");

            // Each placeholder name must match one appended above, including the colon prefix.
            // Each AddParameter returns the command, so the chain ends in ExecuteNonQuery.
            DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":nombre", DbType.String, Nombre).AddParameter(":puesto", DbType.String,
                Puesto).AddParameter(":telefono", DbType.String, Telefono).AddParameter(":email", DbType.String,
                Email).AddParameter(":usuario_skype", DbType.String, UsuarioSkype).AddParameter(":usuario_modifica", DbType.String,
                UsuarioModifica).AddParameter(":fecha_modifica", DbType.DateTime, FechaModifica).AddParameter(":idContacto", DbType.Int32,
                IdContacto).ExecuteNonQuery();

        }

        /// <summary>
        /// Marks the row with 'B' instead of deleting it. The cancelling user is taken from
        /// UsuarioAnulacion, so set that property and IdContacto first; the date comes from the
        /// database's Sysdate.
        /// </summary>
        public void Borrar()
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Update MMT_COMPRADOR_CONTACTO");
            comandoSql.Append(" set");
            comandoSql.Append(" fk_estado_registro = 'B'");
            comandoSql.Append(" ,usuario_anula = :usuarioAnula");
            comandoSql.Append(" ,fecha_anula = Sysdate");
            comandoSql.Append(" where pk_contacto = :idContacto ");

            DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":usuarioAnula", DbType.String, UsuarioAnulacion).AddParameter(":idContacto", DbType.Int32, IdContacto).ExecuteNonQuery();
        }

        /// <summary>
        /// Loads rows through SQLBuild.Get, using a default instance as the template, then sorts
        /// them by IdComprador in memory. This method applies no estado filter of its own.
        /// </summary>
        public static List<MmtCompradorContacto> Obtener()
        {
            var paises = SQLBuild.Get(new MmtCompradorContacto()).OrderBy(p => p.IdComprador).ToList();

            return paises;
        }

        /// <summary>
        /// Reads one buyer's active contacts. Columns are read by position, so the SELECT order
        /// must stay aligned with the GetValue indexes below.
        /// </summary>
        public static List<MmtCompradorContacto> Obtener(int pIdComprador)
        {
            List<MmtCompradorContacto> distribucion = new List<MmtCompradorContacto>();

            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Select");
            comandoSql.Append(" sa.pk_contacto");
            comandoSql.Append(" ,sa.nombre");
            comandoSql.Append(" ,sa.puesto");
            comandoSql.Append(" ,sa.telefono");
            comandoSql.Append(" ,sa.email");
            comandoSql.Append(" ,sa.usuario_skype");
            comandoSql.Append(" ,sa.usuario_ingresa");
            comandoSql.Append(" ,sa.usuario_anula");
            comandoSql.Append(" ,sa.fecha_anula");
            comandoSql.Append(" ,sa.usuario_modifica");
            comandoSql.Append(" ,sa.fecha_modifica");
            comandoSql.Append(" ,sa.fk_comprador");
            comandoSql.Append(" From MMT_COMPRADOR_CONTACTO sa");
            comandoSql.Append(" Where sa.fk_comprador = :idComprador");
            comandoSql.Append(" and fk_estado_registro = 'A'");

            using (IDataReader idrRecordset = DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdComprador).ExecuteReader())
            {
                while (idrRecordset.Read())
                {
                    MmtCompradorContacto dist = new MmtCompradorContacto();

                    // A NULL key would reach int.Parse as an empty string and throw
                    // FormatException.
                    dist.IdContacto = int.Parse(idrRecordset.GetValue(0).ToString());
                    // Text goes through ToString, so a NULL column comes back as an empty string
                    // rather than null.
                    dist.Nombre = idrRecordset.GetValue(1).ToString();
                    dist.Puesto = idrRecordset.GetValue(2).ToString();
                    dist.Telefono = idrRecordset.GetValue(3).ToString();
                    dist.Email = idrRecordset.GetValue(4).ToString();
                    dist.UsuarioSkype = idrRecordset.GetValue(5).ToString();
                    dist.UsuarioIngresa = idrRecordset.GetValue(6).ToString();
                    dist.UsuarioAnulacion = idrRecordset.GetValue(7).ToString();
                    // The date is parsed only when present. A NULL leaves DateTime.MinValue from
                    // Inicializa.
                    if (!idrRecordset.IsDBNull(8))
                    {
                        dist.FechaAnulacion = DateTime.Parse(idrRecordset.GetValue(8).ToString());
                    }
                    dist.UsuarioModifica = idrRecordset.GetValue(9).ToString();
                    if (!idrRecordset.IsDBNull(10))
                    {
                        dist.FechaModifica = DateTime.Parse(idrRecordset.GetValue(10).ToString());
                    }
                    dist.IdComprador = int.Parse(idrRecordset.GetValue(11).ToString());

                    distribucion.Add(dist);
                }
            }
            return distribucion;
        }
    }
}
