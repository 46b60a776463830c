/*
 * Maps a buyer's distribution location in MMT_COMPRADOR_DISTRIBUCION. Insert and update hand the
 * instance to SQLBuild; the soft delete and the per-buyer read are hand-written parameterized SQL.
 * The key is not database-generated, so ObtenerNumeroMax derives the next one from a list the
 * caller already loaded. Borrar sets estado_registro to 'B', and Obtener returns only rows marked
 * 'A', so a deleted location vanishes from later reads while its row stays.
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
    [Table(Name = "MMT_COMPRADOR_DISTRIBUCION")]
    public class MmtCompradorDistribucion
    {
        [Column(Name = "PK_DISTRIBUCION", IsPrimaryKey = true, DbType = "int", IsDbGenerated = false)]
        public int IdDistribucion { get; set; }
        [Column(Name = "UBICACION", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Ubicacion { get; set; }
        [Column(Name = "FK_COMPRADOR", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int IdComprador { get; set; }
        [Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false, UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }
        [Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioModifica { get; set; }
        [Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaModifica { get; set; }

        private void Inicializa()
        {
            IdDistribucion = 0;
            Ubicacion = string.Empty;
            IdComprador = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
        }

        public MmtCompradorDistribucion()
        {
            Inicializa();
        }

        /// <summary>
        /// Example: pCorrelativo 4 gives IdDistribucion 5.
        /// </summary>
        public MmtCompradorDistribucion(int pCorrelativo)
        {
            Inicializa();
            IdDistribucion = pCorrelativo + 1;

        }

        /// <summary>
        /// Sets IdDistribucion to one past the highest key in the list but returns the highest
        /// existing key. For example, keys {2, 6} give IdDistribucion 7 and return 6. For an empty
        /// list, both the new key and the return value are 1.
        /// </summary>
        public int ObtenerNumeroMax(List<MmtCompradorDistribucion> pDistribucion)
        {
            if (pDistribucion.Count > 0)
            {
                IdDistribucion = pDistribucion.Select(x => x.IdDistribucion).Max();
                int numero = IdDistribucion;
                IdDistribucion = numero + 1;

                return numero;
            }
            else
            {
                IdDistribucion = 1;
                return 1;
            }
        }

        /// <summary>
        /// IdDistribucion must already be set, since the key column is not database-generated.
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
        /// The cancelling user comes from the argument rather than a property, so only
        /// IdDistribucion must be set on the instance. The cancellation date is the database's
        /// Sysdate.
        /// </summary>
        public void Borrar(string pUsuario)
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Update MMT_COMPRADOR_DISTRIBUCION");
            comandoSql.Append(" set");
            comandoSql.Append(" estado_registro = 'B'");
            comandoSql.Append(",usuario_anula = :usuarioAnula");
            comandoSql.Append(" ,fecha_anula = Sysdate");
            comandoSql.Append(" where pk_distribucion = :idDistribucion ");

            DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":usuarioAnula", DbType.String, pUsuario).AddParameter(":idDistribucion", DbType.Int32, IdDistribucion).ExecuteNonQuery();
        }

        /// <summary>
        /// Only four columns are selected, so the returned objects keep UsuarioModifica empty and
        /// FechaModifica at DateTime.MinValue from Inicializa.
        /// </summary>
        public static List<MmtCompradorDistribucion> Obtener(int pIdComprador)
        {
            List<MmtCompradorDistribucion> distribucion = new List<MmtCompradorDistribucion>();

            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Select");
            comandoSql.Append(" cd.pk_distribucion");
            comandoSql.Append(" ,cd.ubicacion");
            comandoSql.Append(" ,cd.usuario_ingresa");
            comandoSql.Append(" ,cd.fk_comprador");
            comandoSql.Append(" From mmt_comprador_distribucion cd");
            comandoSql.Append(" Where cd.fk_comprador = :idComprador");
            comandoSql.Append(" and estado_registro = 'A'");

            using (IDataReader idrRecordset = DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdComprador).ExecuteReader())
            {
                while (idrRecordset.Read())
                {
                    MmtCompradorDistribucion dist = new MmtCompradorDistribucion();

                    // Indexes 0 to 3 follow the SELECT order. A NULL key or fk_comprador makes
                    // int.Parse throw, while a NULL ubicacion becomes an empty string.
                    dist.IdDistribucion = int.Parse(idrRecordset.GetValue(0).ToString());
                    dist.Ubicacion = idrRecordset.GetValue(1).ToString();
                    dist.UsuarioIngresa = idrRecordset.GetValue(2).ToString();
                    dist.IdComprador = int.Parse(idrRecordset.GetValue(3).ToString());

                    distribucion.Add(dist);
                }
            }
            return distribucion;
        }
    }
}
