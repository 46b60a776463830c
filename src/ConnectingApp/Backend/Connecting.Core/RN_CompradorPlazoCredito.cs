/*
 * Keeps the credit terms assigned to each buyer in MMT_COMPRADOR_PLAZO_CREDITO and, for one buyer,
 * builds the full credit-term catalog with each entry flagged as assigned or not. Insert and
 * update go through SQLBuild. Borrar marks the row with fk_estado_registro 'B', and Obtener(int)
 * counts only rows in state 'A', so a cancelled term appears again as unassigned. The
 * parameterless Obtener returns what SQLBuild.Get yields, sorted by IdPlazoCredito.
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
    [Table(Name = "MMT_COMPRADOR_PLAZO_CREDITO")]
    public class MmtCompradorPlazoCredito
    {
        #region COLUMS MAPPING

        [Column(IsPrimaryKey = true, Name = "PK_COMPRADOR_PLAZO_CREDITO", IsDbGenerated = false, DbType = "int")]
        public int IdCompradorPlazoCredito { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_ANULA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ANULA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PLAZO_CREDITO", IsDbGenerated = false, DbType = "int")]
        public int IdPlazoCredito { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_ESTADO_REGISTRO", IsDbGenerated = false, DbType = "string")]
        public string EstadoResgitro { get; set; }
        [Column(IsPrimaryKey = false, Name = "DESCRIPCION", IsDbGenerated = false, DbType = "string")]
        public string Descripcion { get; set; }
        /// <summary>
        /// The column name matches the PlazoCredito alias that Obtener(int) gives to PC.NOMBRE, so
        /// this property holds the catalog name of the term.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "PlazoCredito", IsDbGenerated = false, DbType = "string", IsDiscriminator = true)]
        public string PlazoCredito { get; set; }
        #endregion

        #region ATTRIBUTES
        /// <summary>
        /// Not mapped. Obtener(int) sets it to true when the row comes from an existing assignment
        /// and to false for catalog entries the buyer lacks.
        /// </summary>
        public bool FormaPlazaCreditoSeleccionada { get; set; }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// EstadoResgitro starts as "A", the state the Obtener(int) query treats as active, and
        /// FormaPlazaCreditoSeleccionada starts false. Strings start empty, ids at 0 and dates at
        /// DateTime.MinValue.
        /// </summary>
        void Inicializa()
        {
            IdCompradorPlazoCredito = 0;
            IdPlazoCredito = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
            IdComprador = 0;
            EstadoResgitro = "A";
            Descripcion = String.Empty;
            FormaPlazaCreditoSeleccionada = false;
            PlazoCredito = String.Empty;
        }
        #endregion

        #region CONSTRUCTORS
        public MmtCompradorPlazoCredito()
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
            // Soft delete keyed on IdCompradorPlazoCredito alone. UsuarioAnulacion must be set
            // beforehand because it is the user written to usuario_anula; null is sent as an empty
            // string. An instance that Obtener(int) returned for an unassigned term has key 0, so
            // it would update only a row whose key is 0.
            StringBuilder strCmd = new StringBuilder();
            strCmd.Append(" Update MMT_COMPRADOR_PLAZO_CREDITO");
            strCmd.Append(" set");
            strCmd.Append(" fk_estado_registro = 'B'");
            strCmd.Append(" ,usuario_anula = :usuarioAnula");
            strCmd.Append(" ,fecha_anula = Sysdate");
            strCmd.Append(" where PK_COMPRADOR_PLAZO_CREDITO = :idCompradorPlazoCredito ");
            DBCommand.SqlCommand(strCmd.ToString())
                .AddParameter(":usuarioAnula", DbType.String, UsuarioAnulacion ?? string.Empty)
                .AddParameter(":idCompradorPlazoCredito", DbType.Int32, IdCompradorPlazoCredito)
                .ExecuteNonQuery();
        }
        public static List<MmtCompradorPlazoCredito> Obtener()
        {
            // Sorting happens in memory after SQLBuild.Get returns, and it uses the catalog term
            // id rather than the row key.
            return SQLBuild.Get<MmtCompradorPlazoCredito>(new MmtCompradorPlazoCredito()).OrderBy(p => p.IdPlazoCredito).ToList();
        }
        public static List<MmtCompradorPlazoCredito> Obtener(int pIdComprador)
        {
            List<MmtCompradorPlazoCredito> lstResultado = new List<MmtCompradorPlazoCredito>();
            StringBuilder strCmd = new StringBuilder();

            // Two halves are joined by UNION. The first lists every catalog term with no active
            // assignment for this buyer, using key 0, FK_COMPRADOR 0 and an empty description. The
            // second lists the buyer's active assignments with their real key and the catalog
            // name. For buyer 7 with catalog terms 1, 2 and 3 and one active row with key 15 for
            // term 2, the result is (0, 1), (15, 2) and (0, 3). UNION also drops duplicate rows,
            // and there is no ORDER BY.
            strCmd.Append(" Select");
            strCmd.Append("  0 PK_COMPRADOR_PLAZO_CREDITO");
            strCmd.Append("  , PC.PK_PLAZO_CREDITO FK_PLAZO_CREDITO");
            strCmd.Append("  , PC.NOMBRE PlazoCredito");
            strCmd.Append("  , 0 FK_COMPRADOR ");
            strCmd.Append("  , '' DESCRIPCION");
            strCmd.Append("  from mmt_plazo_credito pc");
            strCmd.Append("  where  not exists(");
            strCmd.Append("  Select CP.FK_PLAZO_CREDITO");
            strCmd.Append("  from  MMT_COMPRADOR_PLAZO_CREDITO cp");
            strCmd.Append("  where PC.PK_PLAZO_CREDITO = CP.FK_PLAZO_CREDITO");
            strCmd.Append("  and CP.FK_COMPRADOR = " + pIdComprador);
            strCmd.Append("  and CP.FK_ESTADO_REGISTRO = 'A' ");
            strCmd.Append(" )");
            strCmd.Append(" union");
            strCmd.Append(" Select   CP.PK_COMPRADOR_PLAZO_CREDITO , ");
            strCmd.Append(" CP.FK_PLAZO_CREDITO ,");            
            strCmd.Append(" PC.NOMBRE PlazoCredito,");
            strCmd.Append(" CP.FK_COMPRADOR  ,");
            strCmd.Append(" CP.DESCRIPCION");
            strCmd.Append(" from MMT_COMPRADOR_PLAZO_CREDITO cp , mmt_plazo_credito pc ");
            strCmd.Append(" where CP.FK_PLAZO_CREDITO = PC.PK_PLAZO_CREDITO ");
            strCmd.Append(" and CP.FK_COMPRADOR =  " + pIdComprador);
            strCmd.Append(" and CP.FK_ESTADO_REGISTRO = 'A' ");
            using (IDataReader reader = DBCommand.SqlCommand(strCmd.ToString()).ExecuteReader())
            {
                while(reader.Read())
                {
                    MmtCompradorPlazoCredito compradorPlazoCredito=new MmtCompradorPlazoCredito();
                    compradorPlazoCredito.IdCompradorPlazoCredito = Int32.Parse(reader.GetValue(0).ToString());
                    compradorPlazoCredito.IdPlazoCredito = Int32.Parse(reader.GetValue(1).ToString());
                    compradorPlazoCredito.PlazoCredito = reader.GetValue(2).ToString();
                    // When the column is null, IdComprador stays at 0; the first half supplies the
                    // literal 0 in any case.
                    if (!reader.IsDBNull(3))
                    {
                        compradorPlazoCredito.IdComprador = Int32.Parse(reader.GetValue(3).ToString());
                    }
                    // In Oracle the '' literal of the first half is NULL, and DBNull.ToString
                    // gives an empty string, so unassigned terms get an empty Descripcion.
                    compradorPlazoCredito.Descripcion = reader.GetValue(4).ToString();
                    // Key 0 marks the rows produced by the first half, so this flag separates
                    // assigned terms from unassigned ones. In the example above, only the row for
                    // term 2 is flagged.
                    if (compradorPlazoCredito.IdCompradorPlazoCredito.Equals(0))
                    {
                        compradorPlazoCredito.FormaPlazaCreditoSeleccionada = false;
                    }
                    else
                    {
                        compradorPlazoCredito.FormaPlazaCreditoSeleccionada = true;
                    }

                    lstResultado.Add(compradorPlazoCredito);
                }
            }

            return lstResultado;
        }
        #endregion
    }
}
