/*
 * Holds coffee details for one profile and product, mapped to MMT_CAFE, and moves them to and from
 * the database in two ways. Insertar, Actualizar and Borrar each pass the whole object to
 * SQLBuild, while the static Obtener runs hand-written SQL and reads its columns by position.
 * Obtener joins the profile's cafe rows to their product and product type. When asked, it also
 * adds a zero-id placeholder for each active product whose category has fk_perfil_producto 5 and
 * that has no row for the profile. NombreProducto and NombreTipoProducto carry no Column attribute
 * and are filled only by Obtener.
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
    [Table(Name = "MMT_CAFE")]
    public class Cafe
    {
        /// <summary>
        /// Primary key, not marked as generated by the database; Obtener sets it to 0 on
        /// placeholder rows, which have no MMT_CAFE row yet.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_CAFE", IsDbGenerated = false, DbType = "int")]
        public int IdCafe { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PRODUCTO", IsDbGenerated = false, DbType = "int")]
        public int IdProducto { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PERFIL", IsDbGenerated = false, DbType = "int")]
        public int IdPerfil { get; set; }

        [Column(IsPrimaryKey = false, Name = "PRODUCCION_ANUAL", IsDbGenerated = false, DbType = "string")]
        public string ProduccionAnual { get; set; }

        [Column(IsPrimaryKey = false, Name = "DISPONIBLE_EXPORT", IsDbGenerated = false, DbType = "string")]
        public string DisponibleExportacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "PERIODO_COSECHA", IsDbGenerated = false, DbType = "string")]
        public string PeriodoCosecha { get; set; }

        [Column(IsPrimaryKey = false, Name = "PERIODO_ENVIO", IsDbGenerated = false, DbType = "string")]
        public string PeriodoEnvio { get; set; }

        [Column(IsPrimaryKey = false, Name = "VARIEDAD", IsDbGenerated = false, DbType = "string")]
        public string Variedades { get; set; }

        [Column(IsPrimaryKey = false, Name = "TIPO_CAFE", IsDbGenerated = false, DbType = "string")]
        public string TipoCafe { get; set; }

        [Column(IsPrimaryKey = false, Name = "CLIENTE", IsDbGenerated = false, DbType = "string")]
        public string Clientes { get; set; }

        [Column(IsPrimaryKey = false, Name = "ALTITUD", IsDbGenerated = false, DbType = "string")]
        public string Altitud { get; set; }

        [Column(IsPrimaryKey = false, Name = "TEMPERATURA_AMBIENTE", IsDbGenerated = false, DbType = "string")]
        public string TemperaturaAmbiente { get; set; }

        [Column(IsPrimaryKey = false, Name = "PRECIPITACION_ANUAL", IsDbGenerated = false, DbType = "string")]
        public string PrecipitacionAnual { get; set; }


         /// <summary>
         /// UpdateCheck.Never tells LINQ to SQL mapping not to use this column in optimistic
         /// concurrency checks; no other column in this class sets it.
         /// </summary>
         [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        /// <summary>
        /// Inicializa leaves this at DateTime.MinValue and leaves Altitud, TemperaturaAmbiente and
        /// PrecipitacionAnual null; Obtener assigns those three strings but never this date.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        /// <summary>
        /// Not mapped to an MMT_CAFE column; Obtener fills it from mmt_producto.nombre, and the
        /// next property from mmt_tipo_producto.nombre.
        /// </summary>
        public string NombreProducto { get; set; }
        public string NombreTipoProducto { get; set; }

        #region CONSTRUCTORES
        /// <summary>
        /// Called by the constructor; sets the ids to 0 and the listed strings to empty text.
        /// </summary>
        private void Inicializa()
        {
            IdCafe = 0;
            IdProducto = 0;
            IdPerfil = 0;
            ProduccionAnual = string.Empty;
            DisponibleExportacion = string.Empty;
            PeriodoCosecha = string.Empty;
            PeriodoEnvio = string.Empty;
            Variedades = string.Empty;
            TipoCafe = string.Empty;
            Clientes = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            NombreProducto = string.Empty;
            NombreTipoProducto = string.Empty;

        }

        public Cafe()
        {
            Inicializa();
        }

        #endregion CONSTRUCTORES

        #region MÉTODOS

        /// <summary>
        /// Insert, update and delete are each a single call to SQLBuild with this instance; nothing
        /// is checked here first.
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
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
        /// Returns the profile's coffee rows as a list sorted by product name, plus placeholders
        /// for missing products when pIncluirTodos is true, or an empty list when nothing matches.
        /// Example: profile 7 has a row for product A, and product B is active, sits in a category
        /// with fk_perfil_producto 5 and has no row for 7. With pIncluirTodos true the result is A
        /// with its stored values and B with IdCafe 0 and blank text.
        /// </summary>
        public static List<Cafe> Obtener(int pIdPerfil, bool pIncluirTodos)
        {
            List<Cafe> lCafe = new List<Cafe>();
            Cafe _cafe = new Cafe();
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append(" SELECT c.pk_cafe, ");
            sbSQL.Append("        p.pk_producto, ");
            sbSQL.Append("        p.nombre nombre_producto, ");
            sbSQL.Append("        c.produccion_anual, ");
            sbSQL.Append("        c.disponible_export, ");
            sbSQL.Append("        c.periodo_cosecha, ");
            sbSQL.Append("        c.periodo_envio, ");
            sbSQL.Append("        c.variedad, ");
            sbSQL.Append("        c.tipo_cafe, ");
            sbSQL.Append("        c.cliente, ");
            sbSQL.Append("        c.altitud, ");
            sbSQL.Append("        c.temperatura_ambiente, ");
            sbSQL.Append("        c.precipitacion_anual, ");
            sbSQL.Append("        tp.nombre ");
            sbSQL.Append("   FROM mmt_cafe c, mmt_producto p, mmt_tipo_producto tp ");
            // The same :IdPerfil parameter also appears in the NOT EXISTS subquery, and it is
            // bound only once below.
            sbSQL.Append("  WHERE     c.fk_perfil = :IdPerfil ");
            sbSQL.Append("        AND c.fk_producto = p.pk_producto ");
            sbSQL.Append("        AND p.estado_registro = 'A' ");
            sbSQL.Append("        AND p.fk_tipo_producto = tp.pk_tipo_producto ");
            if (pIncluirTodos)
            {
                sbSQL.Append(" UNION ");
                // The placeholder select must return the same 14 columns in the same order as the
                // first, because UNION pairs columns by position and the reader below reads
                // indexes 0 to 13.
                sbSQL.Append(" SELECT 0, ");
                sbSQL.Append("        p.pk_producto, ");
                sbSQL.Append("        p.nombre nombre_producto, ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        '', ");
                sbSQL.Append("        tp.nombre ");
                sbSQL.Append("   FROM mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c ");
                sbSQL.Append("  WHERE     p.estado_registro = 'A' ");
                sbSQL.Append("        AND p.fk_tipo_producto = tp.pk_tipo_producto ");
                sbSQL.Append("        AND tp.fk_categoria_producto = c.pk_categoria_producto ");
                sbSQL.Append("        AND c.fk_perfil_producto = 5 ");
                // Leaves out products that already have a row for this profile, so a product never
                // shows up both as a real row and as a placeholder.
                sbSQL.Append("        AND NOT EXISTS ");
                sbSQL.Append("                   (SELECT 1 ");
                sbSQL.Append("                      FROM mmt_cafe c ");
                sbSQL.Append("                     WHERE c.fk_perfil = :IdPerfil ");
                sbSQL.Append("                           AND c.fk_producto = p.pk_producto) ");
            }

            // Applies to the whole union and sorts by the third column, nombre_producto.
            sbSQL.Append(" ORDER BY 3 ");
            using (IDataReader dr = DBCommand.SqlCommand(sbSQL.ToString())
                                    .AddParameter(":IdPerfil", System.Data.DbType.Int32, pIdPerfil)
                                    .ExecuteReader())
            {
                while (dr.Read())
                {
                    _cafe = new Cafe();
                    // Values are parsed from their text; a NULL in this or the next column would
                    // become empty text and make int.Parse throw FormatException, so the method
                    // returns no list.
                    _cafe.IdCafe = int.Parse(dr.GetValue(0).ToString());
                    _cafe.IdProducto = int.Parse(dr.GetValue(1).ToString());
                    // Text columns that are NULL become empty strings, because DBNull.Value
                    // converts to empty text.
                    _cafe.NombreProducto = dr.GetValue(2).ToString();
                    _cafe.ProduccionAnual = dr.GetValue(3).ToString();
                    _cafe.DisponibleExportacion = dr.GetValue(4).ToString();
                    _cafe.PeriodoCosecha = dr.GetValue(5).ToString();
                    _cafe.PeriodoEnvio = dr.GetValue(6).ToString();
                    _cafe.Variedades = dr.GetValue(7).ToString();
                    _cafe.TipoCafe = dr.GetValue(8).ToString();
                    _cafe.Clientes = dr.GetValue(9).ToString();
                    _cafe.Altitud = dr.GetValue(10).ToString();
                    _cafe.TemperaturaAmbiente = dr.GetValue(11).ToString();
                    _cafe.PrecipitacionAnual = dr.GetValue(12).ToString();
                    _cafe.NombreTipoProducto = dr.GetValue(13).ToString();
                    // The profile is not selected, so it is taken from the argument; placeholder
                    // rows get it too, so each returned item carries both the profile and its
                    // product.
                    _cafe.IdPerfil = pIdPerfil;
                    lCafe.Add(_cafe);
                }
            }
            return lCafe;
        }
        #endregion FUNCIONES ESTÁTICAS
    }
}
