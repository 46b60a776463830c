/*
 * Keeps the payment forms assigned to each buyer in MMT_COMPRADOR_FORMA_PAGO and, for one buyer,
 * lists the whole payment-form catalog flagged as assigned or not. Writes go through SQLBuild,
 * including Borrar, which removes the row through ExecuteDeleteStatement rather than marking it.
 * Obtener(int) uses the same UNION pattern as the credit-term mapping. Catalog entries without an
 * active assignment come back with key 0, assigned ones come back with their real key, and
 * FormaPagoSeleccionada records which is which.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIE.Tools;
using System.Data.Linq.Mapping;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
    [Table(Name = "MMT_COMPRADOR_FORMA_PAGO")]
    public class MmtCompradroFormaPago
    {
        #region COLUMS MAPPING

        [Column(IsPrimaryKey = true, Name = "PK_COMPRADOR_FORMA_PAGO", IsDbGenerated = false, DbType = "int")]
        public int IdCompradorFormaPago { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_FORMA_PAGO", IsDbGenerated = false, DbType = "int")]
        public int IdFormaPago { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }
        [Column(IsPrimaryKey = false, Name = "DESCRIPCION", IsDbGenerated = false, DbType = "string")]
        public string Descripcion { get; set; }
        /// <summary>
        /// Holds the catalog name of the payment form. The column name matches the FormaPago alias
        /// that Obtener(int) gives to PC.NOMBRE.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FormaPago", IsDbGenerated = false, DbType = "string", IsDiscriminator = true)]
        public string FormaPago { get; set; }
        #endregion

        #region ATTRIBUTES
        /// <summary>
        /// Not mapped. True only for rows that Obtener(int) read from an existing assignment.
        /// </summary>
        public bool FormaPagoSeleccionada { get; set; }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Ids start at 0, strings empty, FechaModifica at DateTime.MinValue and the selection flag
        /// false, so no property starts as null.
        /// </summary>
        void Inicializa()
        {
            IdCompradorFormaPago = 0;
            IdFormaPago = 0;
            IdComprador = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            FormaPagoSeleccionada = false;
            Descripcion = string.Empty;
            FormaPago = string.Empty;

        }
        #endregion

        #region CONSTRUCTORS
        public MmtCompradroFormaPago()
        {
            Inicializa();
        }
        #endregion
        #region MAP METHODS
        public void Insertar()
        {
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this,true);
        }
        public void Actualizar()
        {
            SIE.Tools.SQLBuild.ExecuteUpdateStatement(this);
        }
        public void Borrar()
        {
            SIE.Tools.SQLBuild.ExecuteDeleteStatement(this);
        }

        public static List<MmtCompradroFormaPago> Obtener()
        {
            // SQLBuild.Get returns the rows, which are then sorted in memory by the row key.
            return SQLBuild.Get<MmtCompradroFormaPago>(new MmtCompradroFormaPago()).OrderBy(p=>p.IdCompradorFormaPago).ToList();
        }

        public static List<MmtCompradroFormaPago> Obtener(int pIdComprador)
        {
            List<MmtCompradroFormaPago> lstResultado = new List<MmtCompradroFormaPago>();
            StringBuilder strCmd = new StringBuilder();

            // The first half returns catalog forms with no active row for this buyer, using key 0,
            // FK_COMPRADOR 0 and an empty description. The second half returns the buyer's active
            // rows with their key and the catalog name. With catalog forms 1 and 2 and one active
            // row with key 40 for form 1, the result is (40, 1) and (0, 2). UNION drops
            // duplicates, and there is no ORDER BY.
            strCmd.Append(" Select");
            strCmd.Append("  0 PK_COMPRADOR_FORMA_PAGO");
            strCmd.Append("  , PC.PK_FORMA_PAGO FK_FORMA_PAGO");
            strCmd.Append("  , PC.NOMBRE FormaPago");
            strCmd.Append("  , 0 FK_COMPRADOR ");
            strCmd.Append("  , '' DESCRIPCION");
            strCmd.Append("  from mmt_forma_pago pc");
            strCmd.Append("  where  not exists(");
            strCmd.Append("  Select CP.FK_FORMA_PAGO");
            strCmd.Append("  from  MMT_COMPRADOR_forma_pago cp");
            strCmd.Append("  where PC.PK_FORMA_PAGO = CP.FK_FORMA_PAGO");
            strCmd.Append("  and CP.FK_COMPRADOR = " + pIdComprador);
            strCmd.Append("  and CP.FK_ESTADO_REGISTRO = 'A' ");
            strCmd.Append(" )");
            strCmd.Append(" union");
            strCmd.Append(" Select   CP.PK_COMPRADOR_FORMA_PAGO , ");
            strCmd.Append(" CP.FK_FORMA_PAGO ,");
            strCmd.Append(" PC.NOMBRE FormaPago,");
            strCmd.Append(" CP.FK_COMPRADOR  ,");
            strCmd.Append(" CP.DESCRIPCION");
            strCmd.Append(" from MMT_COMPRADOR_forma_pago cp , mmt_forma_pago pc ");
            strCmd.Append(" where CP.FK_FORMA_PAGO = PC.PK_FORMA_PAGO ");
            strCmd.Append(" and CP.FK_COMPRADOR =  " + pIdComprador);
            strCmd.Append(" and CP.FK_ESTADO_REGISTRO = 'A' ");
            using (IDataReader reader = DBCommand.SqlCommand(strCmd.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtCompradroFormaPago formaPago = new MmtCompradroFormaPago();
                    formaPago.IdCompradorFormaPago = Int32.Parse(reader.GetValue(0).ToString());
                    formaPago.IdFormaPago = Int32.Parse(reader.GetValue(1).ToString());
                    formaPago.FormaPago= reader.GetValue(2).ToString();
                    // The second half returns the queried buyer and the first returns the literal
                    // 0, so this guard matters only if the column arrives null; in that case
                    // IdComprador stays 0.
                    if (!reader.IsDBNull(3))
                    {
                        formaPago.IdComprador = Int32.Parse(reader.GetValue(3).ToString());
                    }
                    formaPago.Descripcion= reader.GetValue(4).ToString();
                    // A zero key marks a first-half row, so the flag is false for unassigned forms
                    // and true for every row with a real key.
                    formaPago.FormaPagoSeleccionada = !formaPago.IdCompradorFormaPago.Equals(0);

                    lstResultado.Add(formaPago);
                }
            }

            return lstResultado;
        }
        #endregion
    }
}
