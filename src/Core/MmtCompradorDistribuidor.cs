/*
 * Maps a distributor attached to a buyer in MMT_COMPRADOR_DISTRIBUIDOR, holding its name, phone
 * and email. Insert and update hand the instance to SQLBuild. There is no key helper here, and the
 * key is not database-generated, so the caller must set IdCompradorDistribuidor before Insertar.
 * Borrar is a soft delete that sets estado_registro to 'B'. Obtener returns only the 'A' rows of
 * one buyer, filling each object from the query plus the buyer id passed in.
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
    [Table(Name = "MMT_COMPRADOR_DISTRIBUIDOR")]
    public class MmtCompradorDistribuidor
    {
        [Column(Name = "PK_COMPRADOR_DISTRIBUIDOR", IsPrimaryKey = true, DbType = "int", IsDbGenerated = false)]
        public int IdCompradorDistribuidor { get; set; }
        [Column(Name = "FK_COMPRADOR", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int IdComprador { get; set; }
        [Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false, UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }
        [Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioModifica { get; set; }
        [Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaModifica { get; set; }
        /// <summary>
        /// The property name differs from the column: NombreDistribuidor is stored in NOMBRE.
        /// </summary>
        [Column(Name = "NOMBRE", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string NombreDistribuidor { get; set; }
        [Column(Name = "TELEFONO", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Telefono { get; set; }
        [Column(Name = "EMAIL", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Email { get; set; }

        private void Inicializa()
        {
            IdCompradorDistribuidor = 0;
            IdComprador = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            NombreDistribuidor = string.Empty;
        }

        public MmtCompradorDistribuidor()
        {
            Inicializa();
        }

        public MmtCompradorDistribuidor(int pCorrelativo)
        {
            Inicializa();

        }

        /// <summary>
        /// The instance is passed as is, so the key and IdComprador must be filled in beforehand.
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
        /// Needs IdCompradorDistribuidor set on the instance. The user name comes from the argument
        /// and the cancellation date from the database's Sysdate.
        /// </summary>
        public void Borrar(string pUsuario)
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Update MMT_COMPRADOR_DISTRIBUIDOR");
            comandoSql.Append(" set");
            comandoSql.Append(" estado_registro = 'B'");
            comandoSql.Append(",usuario_anula = :usuarioAnula");
            comandoSql.Append(" ,fecha_anula = Sysdate");
            comandoSql.Append(" where PK_COMPRADOR_DISTRIBUIDOR = :idDistribuidor ");

            DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":usuarioAnula", DbType.String, pUsuario).AddParameter(":idDistribuidor", DbType.Int32, IdCompradorDistribuidor).ExecuteNonQuery();
        }

        /// <summary>
        /// Selects only the key, name, phone and email. IdComprador is copied from the argument
        /// instead of being read, and the audit fields stay at their Inicializa defaults.
        /// </summary>
        public static List<MmtCompradorDistribuidor> Obtener(int pIdComprador)
        {
            List<MmtCompradorDistribuidor> distribuidor = new List<MmtCompradorDistribuidor>();

            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Select");
            comandoSql.Append(" pk_comprador_distribuidor");
            comandoSql.Append(" ,nombre");
            comandoSql.Append(" ,telefono");
            comandoSql.Append(" ,email");
            comandoSql.Append(" From MMT_COMPRADOR_DISTRIBUIDOR");
            comandoSql.Append(" Where fk_comprador = :idComprador");
            comandoSql.Append(" and estado_registro = 'A'");

            using (IDataReader idrRecordset = DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdComprador).ExecuteReader())
            {
                while (idrRecordset.Read())
                {
                    MmtCompradorDistribuidor dist = new MmtCompradorDistribuidor();

                    // Positions 0 to 3 match the SELECT list. A NULL key throws in int.Parse,
                    // while NULL text becomes an empty string through ToString.
                    dist.IdCompradorDistribuidor = int.Parse(idrRecordset.GetValue(0).ToString());
                    dist.IdComprador = pIdComprador;
                    dist.NombreDistribuidor = idrRecordset.GetValue(1).ToString();
                    dist.Telefono = idrRecordset.GetValue(2).ToString();
                    dist.Email = idrRecordset.GetValue(3).ToString();

                    distribuidor.Add(dist);
                }
            }
            return distribuidor;
        }
    }
}
