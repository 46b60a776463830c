/*
 * Maps one trade-fair entry of a buyer in MMT_COMPRADOR_FERIA: the fair name, the year, the
 * RealizoCompras text and a Producto text. Insert and update hand the instance to SQLBuild; the
 * soft delete and the per-buyer read are hand-written parameterized SQL. The key is not
 * database-generated, so ObtenerNumeroMax or the int constructor prepares it from values the
 * caller holds. Borrar sets estado_registro to 'B', and Obtener keeps only rows marked 'A', so
 * deleted entries disappear from reads while their rows remain.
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
    [Table(Name = "MMT_COMPRADOR_FERIA")]
    
    public class MmtCompradorFeria
    {
        [Column(Name = "PK_COMPRADOR_FERIA", IsPrimaryKey = true, DbType = "int", IsDbGenerated = false)]
        public int IdCompradorFeria { get; set; }
        [Column(Name = "FK_COMPRADOR", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int IdComprador { get; set; }
        [Column(Name = "NOMBRE_FERIA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string NombreFeria { get; set; }
        /// <summary>
        /// If the database holds NULL, Obtener leaves this at 0 from Inicializa.
        /// </summary>
        [Column(Name = "ANIO", IsPrimaryKey = false, DbType = "int", IsDbGenerated = false)]
        public int Anio { get; set; }
        /// <summary>
        /// Stored as free text; nothing in this class reads or checks its value.
        /// </summary>
        [Column(Name = "REALIZO_COMPRAS", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string RealizoCompras { get; set; }
        [Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false, UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }
        [Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string UsuarioModifica { get; set; }
        [Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, DbType = "datetime", IsDbGenerated = false)]
        public DateTime FechaModifica { get; set; }
        /// <summary>
        /// The column is named Producto in mixed case, matching sa.Producto in the SELECT below.
        /// </summary>
        [Column(Name = "Producto", IsPrimaryKey = false, DbType = "string", IsDbGenerated = false)]
        public string Producto { get; set; }

        private void Inicializa()
        {
            IdCompradorFeria = 0;
            IdComprador = 0;
            NombreFeria = string.Empty;
            Anio = 0;
            RealizoCompras = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            Producto = string.Empty;
        }

        public MmtCompradorFeria()
        {
            Inicializa();
        }

        /// <summary>
        /// Example: pCompradorFeria 10 gives IdCompradorFeria 11.
        /// </summary>
        public MmtCompradorFeria(int pCompradorFeria)
        {
            Inicializa();
            IdCompradorFeria = pCompradorFeria + 1;
        }

        /// <summary>
        /// Sets IdCompradorFeria to one past the highest key in the list but returns the highest
        /// existing key. For example, keys {1, 4} give IdCompradorFeria 5 and return 4. An empty
        /// list gives 1 for both.
        /// </summary>
        public int ObtenerNumeroMax(List<MmtCompradorFeria> pFeria)
        {
            if (pFeria.Count > 0)
            {
                IdCompradorFeria = pFeria.Select(x => x.IdCompradorFeria).Max();
                int numero = IdCompradorFeria;
                IdCompradorFeria = numero + 1;

                return numero;
            }
            else
            {
                IdCompradorFeria = 1;
                return 1;
            }
        }

        //grabar los prod por feria
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        /// <summary>
        /// Marks the row with 'B' for the user in pUsuario, dated by the database's Sysdate. Only
        /// IdCompradorFeria needs to be set on the instance.
        /// </summary>
        public void Borrar(string pUsuario)
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Update MMT_COMPRADOR_FERIA");
            comandoSql.Append(" set");
            comandoSql.Append(" estado_registro = 'B'");
            comandoSql.Append(" ,usuario_anula = :usuarioAnula");
            comandoSql.Append(" ,fecha_anula = Sysdate");
            comandoSql.Append(" where pk_comprador_feria = :idCompradorFeria ");

            DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":usuarioAnula", DbType.String, pUsuario).AddParameter(":idCompradorFeria", DbType.Int32, IdCompradorFeria).ExecuteNonQuery();
        }

        /// <summary>
        /// Reads one buyer's active fair entries. The usuario and fecha columns are not selected,
        /// so those properties keep their Inicializa defaults.
        /// </summary>
        public static List<MmtCompradorFeria> Obtener(int pIdComprador)
        {
            List<MmtCompradorFeria> feria = new List<MmtCompradorFeria>();

            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(" Select");
            comandoSql.Append(" sa.pk_comprador_feria");
            comandoSql.Append(" ,sa.fk_comprador");
            comandoSql.Append(" ,sa.nombre_feria");
            comandoSql.Append(" ,sa.anio");
            comandoSql.Append(" ,sa.realizo_compras");
            comandoSql.Append(" ,sa.Producto");
            comandoSql.Append(" From MMT_COMPRADOR_FERIA sa");
            comandoSql.Append(" Where sa.fk_comprador = :idComprador");
            comandoSql.Append(" and estado_registro = 'A'");

            using (IDataReader idrRecordset = DBCommand.SqlCommand(comandoSql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdComprador).ExecuteReader())
            {
                while (idrRecordset.Read())
                {
                    MmtCompradorFeria feriaCat = new MmtCompradorFeria();

                    // Indexes follow the SELECT order. A NULL key or fk_comprador makes int.Parse
                    // throw on the empty string produced by ToString.
                    feriaCat.IdCompradorFeria = int.Parse(idrRecordset.GetValue(0).ToString());
                    feriaCat.IdComprador = int.Parse(idrRecordset.GetValue(1).ToString());
                    feriaCat.NombreFeria = idrRecordset.GetValue(2).ToString();
                    // The year is parsed only when present. A NULL leaves Anio at 0.
                    if (!idrRecordset.IsDBNull(3))
                    {
                        feriaCat.Anio = int.Parse(idrRecordset.GetValue(3).ToString());
                    }
                    // NULL text arrives as an empty string through ToString.
                    feriaCat.RealizoCompras = idrRecordset.GetValue(4).ToString();
                    feriaCat.Producto = idrRecordset.GetValue(5).ToString();
                    feria.Add(feriaCat);
                }
            }
            return feria;
        }
    }
}
