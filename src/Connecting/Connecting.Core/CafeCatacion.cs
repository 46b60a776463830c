/*
 * Holds one coffee cupping record for a socio, mapped to MMT_CAFE_CATACION, with each attribute
 * scored as an integer. Insertar, Actualizar and Borrar pass the object to SQLBuild. The static
 * Obtener reads a socio's active records with plain SQL, reading columns by position to fill the
 * scores and ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;
namespace Connecting.Core
{
    [Table(Name = "MMT_CAFE_CATACION")]
   public class CafeCatacion
    {
        /// <summary>
        /// Primary key, not marked as generated by the database.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_CAFE_CATACION", IsDbGenerated = false, DbType = "int")]
        public int IdCafeCatacion { get; set; }

        /// <summary>
        /// The owner is a socio through FK_SOCIO, not a profile as in Cafe and Artesania.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio { get; set; }

        /// <summary>
        /// This and the following score columns are plain ints that are 0 on a new instance;
        /// nothing here limits their range.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FRAGANCIA", IsDbGenerated = false, DbType = "int")]
        public int Fragancia { get; set; }

        [Column(IsPrimaryKey = false, Name = "SABOR", IsDbGenerated = false, DbType = "int")]
        public int Sabor { get; set; }

        [Column(IsPrimaryKey = false, Name = "SABOR_RESIDUAL", IsDbGenerated = false, DbType = "int")]
        public int SaborResidual { get; set; }

        [Column(IsPrimaryKey = false, Name = "ACIDEZ", IsDbGenerated = false, DbType = "int")]
        public int Acidez { get; set; }

        [Column(IsPrimaryKey = false, Name = "CUERPO", IsDbGenerated = false, DbType = "int")]
        public int Cuerpo { get; set; }

        [Column(IsPrimaryKey = false, Name = "UNIFORMIDAD", IsDbGenerated = false, DbType = "int")]
        public int Uniformidad { get; set; }

        [Column(IsPrimaryKey = false, Name = "BALANCE", IsDbGenerated = false, DbType = "int")]
        public int Balance { get; set; }

        [Column(IsPrimaryKey = false, Name = "TASA_LIMPIA", IsDbGenerated = false, DbType = "int")]
        public int TasaLimpia { get; set; }

        [Column(IsPrimaryKey = false, Name = "DULZOR", IsDbGenerated = false, DbType = "int")]
        public int Dulzor { get; set; }

         [Column(IsPrimaryKey = false, Name = "PUNTAJE_CATADOR", IsDbGenerated = false, DbType = "int")]
        public int PuntajeCatador { get; set; }


        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        /// <summary>
        /// Not set by Inicializa or Obtener, so it stays DateTime.MinValue until assigned.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        /// <summary>
        /// Unmapped and not filled by Obtener, so both stay empty text unless a caller sets them.
        /// </summary>
        public string NombreProducto { get; set; }
        public string NombreMercado { get; set; }

        #region CONSTRUCTORES
        /// <summary>
        /// Called by the constructor; zeroes the key, the socio and every score, and empties the
        /// text fields.
        /// </summary>
        private void Inicializa()
        {
            IdCafeCatacion = 0;
            IdSocio = 0;
            Fragancia = 0;
            Sabor = 0;
            SaborResidual = 0;
           Acidez = 0;
           Cuerpo = 0;
           Uniformidad = 0;
           Balance = 0;
           TasaLimpia = 0;
           Dulzor = 0;
           PuntajeCatador = 0;
           UsuarioIngresa = string.Empty;
           UsuarioModifica = string.Empty;
           NombreProducto = string.Empty;
           NombreMercado = string.Empty;

        }

        public CafeCatacion()
        {
            Inicializa();
        }

        #endregion CONSTRUCTORES

        #region MÉTODOS

        /// <summary>
        /// Passes false as the second argument to SQLBuild, where Cafe and Artesania pass true.
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, false);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }

        #endregion MÉTODOS

        #region FUNCIONES ESTÁTICAS

        /// <summary>
        /// Returns the socio's active cupping records in key order, or an empty list when there are
        /// none.
        /// </summary>
        public static List<CafeCatacion> Obtener(int pIdSocio, int pTipoProducto)
        {
            List<CafeCatacion> lCafeCatacion = new List<CafeCatacion>();
            CafeCatacion _cafeCatacion = new CafeCatacion();
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append(" select pk_cafe_catacion,");
            sbSQL.Append(" cc.Fragancia,");
            sbSQL.Append(" cc.Sabor,");
            sbSQL.Append(" cc.Sabor_residual,");
            sbSQL.Append(" cc.Acidez,");
            sbSQL.Append(" cc.Cuerpo,");
            sbSQL.Append(" cc.Uniformidad,");
            sbSQL.Append(" cc.Balance,");
            sbSQL.Append(" cc.Tasa_Limpia,");
            sbSQL.Append(" cc.Dulzor,");
            sbSQL.Append(" cc.puntaje_catador");
            sbSQL.Append(" From  mmt_cafe_catacion cc");
            // Only active records are returned, ordered by pk_cafe_catacion.
            sbSQL.Append(" where cc.estado_registro = 'A'");
            // The socio id is written into the SQL text as its decimal digits instead of being
            // bound as a parameter, so no AddParameter call follows.
            sbSQL.Append(" and cc.fk_socio = " + pIdSocio);
            sbSQL.Append(" Order by pk_cafe_catacion");
            using (IDataReader dr = DBCommand.SqlCommand(sbSQL.ToString()).ExecuteReader())
            {
                while (dr.Read())
                {
                    _cafeCatacion = new CafeCatacion();
                    // Every column is parsed as an int from its text; a NULL score would become
                    // empty text and int.Parse would throw FormatException, and the using block
                    // still disposes the reader.
                    _cafeCatacion.IdCafeCatacion = int.Parse(dr.GetValue(0).ToString());//id
                    _cafeCatacion.Fragancia = int.Parse(dr.GetValue(1).ToString());
                    _cafeCatacion.Sabor = int.Parse(dr.GetValue(2).ToString());
                    _cafeCatacion.SaborResidual = int.Parse(dr.GetValue(3).ToString());
                    _cafeCatacion.Acidez = int.Parse(dr.GetValue(4).ToString());
                    _cafeCatacion.Cuerpo = int.Parse(dr.GetValue(5).ToString());
                    _cafeCatacion.Uniformidad = int.Parse(dr.GetValue(6).ToString());
                    _cafeCatacion.Balance = int.Parse(dr.GetValue(7).ToString());
                    _cafeCatacion.TasaLimpia = int.Parse(dr.GetValue(8).ToString());
                    _cafeCatacion.Dulzor = int.Parse(dr.GetValue(9).ToString());
                    _cafeCatacion.PuntajeCatador = int.Parse(dr.GetValue(10).ToString());
                    // fk_socio is not selected, so the argument is copied onto each record.
                    _cafeCatacion.IdSocio = pIdSocio;
                    lCafeCatacion.Add(_cafeCatacion);
                }
            }
            return lCafeCatacion;
        }
        #endregion FUNCIONES ESTÁTICAS
    }
}
