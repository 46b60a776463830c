/*
 * Maps the link between a buyer and a payment form in MMT_COMPRADOR_FORMA_PAGO, pairing
 * FK_COMPRADOR with FK_FORMA_PAGO and keeping audit columns. Insert and update hand the instance
 * to SQLBuild. Borrar is a hand-written soft delete that sets fk_estado_registro to 'B'.
 * Obtener(int) reads only rows still marked 'A' for one buyer, while Obtener() goes through
 * SQLBuild and sorts the result by buyer. There is no key helper here, and the key is not
 * database-generated, so the caller sets IdCompradorFormaPago before Insertar.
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
    [Table(Name = "MMT_COMPRADOR_FORMA_PAGO")]
    public class MmtCompradorFormaPago
    {
        [Column(Name = "PK_COMPRADOR_FORMA_PAGO", IsPrimaryKey = true, DbType = "int", IsDbGenerated = false)]
        public int IdCompradorFormaPago { get; set; }
        [Column(Name = "FK_FORMA_PAGO", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int IdFormaPago { get; set; }
        [Column(Name = "FK_COMPRADOR", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int IdComprador { get; set; }
        [Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false, UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }
        [Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioModifica { get; set; }
        [Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaModifica { get; set; }
        /// <summary>
        /// Read back by Obtener(int). Borrar sends UsuarioAnulacion and stamps the date with
        /// Sysdate in SQL, so FechaAnulacion is not sent by this class.
        /// </summary>
        [Column(Name = "USUARIO_ANULA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioAnulacion { get; set; }
        [Column(Name = "FECHA_ANULA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaAnulacion { get; set; }

        /// <summary>
        /// Leaves strings empty and both dates at DateTime.MinValue, which are the values
        /// Obtener(int) keeps when a date column is NULL.
        /// </summary>
        private void Inicializa()
        {
            IdCompradorFormaPago = 0;
            IdFormaPago = 0;
            IdComprador = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
        }

        public MmtCompradorFormaPago()
        {
            Inicializa();
        }

        /// <summary>
        /// The key and both foreign keys must be set on the instance, since none is
        /// database-generated.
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
        /// Reads the cancelling user from UsuarioAnulacion, so set it and IdCompradorFormaPago
        /// first. The row is flagged 'B' instead of removed, which hides it from Obtener(int).
        /// </summary>
        public void Borrar()
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Update MMT_COMPRADOR_FORMA_PAGO");
            comandoSql.Append(" set");
            comandoSql.Append(" fk_estado_registro = 'B'");
            comandoSql.Append(" ,usuario_anula = :usuarioAnula");
            comandoSql.Append(" ,fecha_anula = Sysdate");
            comandoSql.Append(" where PK_COMPRADOR_FORMA_PAGO = :idCompradorProveedor ");

            DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":usuarioAnula", DbType.String, UsuarioAnulacion).AddParameter(":idCompradorProveedor", DbType.Int32, IdCompradorFormaPago).ExecuteNonQuery();
        }

        /// <summary>
        /// Loads rows through SQLBuild.Get, using a default instance as the template, and sorts
        /// them by IdComprador in memory. No estado filter is applied in this method.
        /// </summary>
        public static List<MmtCompradorFormaPago> Obtener()
        {
            var paises = SQLBuild.Get(new MmtCompradorFormaPago()).OrderBy(p => p.IdComprador).ToList();

            return paises;
        }

        /// <summary>
        /// Returns the buyer's rows still marked 'A'. Values are read by position, so the SELECT
        /// list and the indexes below must stay aligned.
        /// </summary>
        public static List<MmtCompradorFormaPago> Obtener(int pIdComprador)
        {
            List<MmtCompradorFormaPago> distribucion = new List<MmtCompradorFormaPago>();

            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Select");
            comandoSql.Append(" sa.pk_comprador_forma_pago");
            comandoSql.Append(" ,sa.fk_forma_pago");
            comandoSql.Append(" ,sa.fk_comprador");
            comandoSql.Append(" ,sa.usuario_ingresa");
            comandoSql.Append(" ,sa.usuario_modifica");
            comandoSql.Append(" ,sa.fecha_modifica");
            comandoSql.Append(" ,sa.usuario_anula");
            comandoSql.Append(" ,sa.fecha_anula");
            comandoSql.Append(" ,sa.fk_estado_registro");
            comandoSql.Append(" From MMT_COMPRADOR_FORMA_PAGO sa");
            comandoSql.Append(" Where sa.fk_comprador = :idComprador");
            comandoSql.Append(" and fk_estado_registro = 'A'");

            using (IDataReader idrRecordset = DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdComprador).ExecuteReader())
            {
                while (idrRecordset.Read())
                {
                    MmtCompradorFormaPago dist = new MmtCompradorFormaPago();

                    // All three ids go through int.Parse, so a NULL in any of them throws
                    // FormatException.
                    dist.IdCompradorFormaPago = int.Parse(idrRecordset.GetValue(0).ToString());
                    dist.IdFormaPago = int.Parse(idrRecordset.GetValue(1).ToString());
                    dist.IdComprador = int.Parse(idrRecordset.GetValue(2).ToString());
                    dist.UsuarioIngresa = idrRecordset.GetValue(3).ToString();
                    dist.UsuarioModifica = idrRecordset.GetValue(4).ToString();
                    // Dates are parsed only when present. A NULL keeps DateTime.MinValue from
                    // Inicializa.
                    if (!idrRecordset.IsDBNull(5))
                    {
                        dist.FechaModifica = DateTime.Parse(idrRecordset.GetValue(5).ToString());
                    }
                    dist.UsuarioAnulacion = idrRecordset.GetValue(6).ToString();
                    if (!idrRecordset.IsDBNull(7))
                    {
                        dist.FechaAnulacion = DateTime.Parse(idrRecordset.GetValue(7).ToString());
                    }

                    distribucion.Add(dist);
                }
            }
            return distribucion;
        }
    }
}
