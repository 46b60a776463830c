/*
 * Holds handicraft details for one profile and product, mapped to MMT_ARTESANIA, where each
 * material, style and finish is a text flag that defaults to "N". Insertar, Actualizar and Borrar
 * hand the whole object to SQLBuild, while the static Obtener runs hand-written SQL and reads its
 * columns by position. Obtener lists the profile's active rows joined to product and product type.
 * When asked, it also adds a zero-id placeholder with every flag "N" for each active product whose
 * category has fk_perfil_producto 6 and that has no active row for the profile. NombreProducto and
 * NombreTipoProducto have no Column attribute and are filled only by Obtener.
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
    [Table(Name = "MMT_ARTESANIA")]
    public class Artesania
    {
        /// <summary>
        /// Primary key, not marked as generated by the database; placeholder rows from Obtener
        /// carry 0.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_ARTESANIA", IsDbGenerated = false, DbType = "int")]
        public int IdArtesania { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PRODUCTO", IsDbGenerated = false, DbType = "int")]
        public int IdProducto { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PERFIL", IsDbGenerated = false, DbType = "int")]
        public int IdPerfil { get; set; }

        /// <summary>
        /// This and the other material, style and finish columns hold text flags; Inicializa and
        /// the placeholder select both use "N", and Obtener copies stored values as they are
        /// without checking them.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "TEXTIL", IsDbGenerated = false, DbType = "string")]
        public string Textil { get; set; }

        [Column(IsPrimaryKey = false, Name = "MADERA", IsDbGenerated = false, DbType = "string")]
        public string Madera { get; set; }

        [Column(IsPrimaryKey = false, Name = "CUERO", IsDbGenerated = false, DbType = "string")]
        public string Cuero { get; set; }

        [Column(IsPrimaryKey = false, Name = "VIDRIO", IsDbGenerated = false, DbType = "string")]
        public string Vidrio { get; set; }

        [Column(IsPrimaryKey = false, Name = "HIERRO_FORJADO", IsDbGenerated = false, DbType = "string")]
        public string HierroForjado { get; set; }

        [Column(IsPrimaryKey = false, Name = "FIBRA_NATURAL", IsDbGenerated = false, DbType = "string")]
        public string FibraNatural { get; set; }

        [Column(IsPrimaryKey = false, Name = "MATERIAL_RECICLADO", IsDbGenerated = false, DbType = "string")]
        public string MaterialReciclado { get; set; }

        [Column(IsPrimaryKey = false, Name = "HILO_PLASTICO", IsDbGenerated = false, DbType = "string")]
        public string HiloPlastico { get; set; }

        [Column(IsPrimaryKey = false, Name = "CERERIA", IsDbGenerated = false, DbType = "string")]
        public string Cereria { get; set; }

        [Column(IsPrimaryKey = false, Name = "ESTILO_CLASICO", IsDbGenerated = false, DbType = "string")]
        public string EstiloClasico { get; set; }

        [Column(IsPrimaryKey = false, Name = "ESTILO_CONTEMPORANEO", IsDbGenerated = false, DbType = "string")]
        public string EstiloContemporaneo { get; set; }

        [Column(IsPrimaryKey = false, Name = "ESTILO_RUSTICO", IsDbGenerated = false, DbType = "string")]
        public string EstiloRustico { get; set; }

        [Column(IsPrimaryKey = false, Name = "ACABADO_ALTO", IsDbGenerated = false, DbType = "string")]
        public string AcabadoAlto { get; set; }

        [Column(IsPrimaryKey = false, Name = "ACABADO_MEDIO", IsDbGenerated = false, DbType = "string")]
        public string AcabadoMedio { get; set; }

        [Column(IsPrimaryKey = false, Name = "ACABADO_SENCILLO", IsDbGenerated = false, DbType = "string")]
        public string AcabadoSencillo { get; set; }

        /// <summary>
        /// UpdateCheck.Never keeps this column out of optimistic concurrency checks under LINQ to
        /// SQL mapping rules.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        /// <summary>
        /// Not set by Inicializa or Obtener, so it stays DateTime.MinValue until a caller assigns
        /// it.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        /// <summary>
        /// Unmapped; Obtener fills it from mmt_producto.nombre and the next property from
        /// mmt_tipo_producto.nombre.
        /// </summary>
        public string NombreProducto { get; set; }
        public string NombreTipoProducto { get; set; }

        #region CONSTRUCTORES
        /// <summary>
        /// Called by the constructor; setting every flag to "N" makes a new instance match a
        /// placeholder row from Obtener.
        /// </summary>
        private void Inicializa()
        {
            IdArtesania = 0;
            IdProducto = 0;
            IdPerfil = 0;
            Textil = "N";
            Madera = "N";
            Cuero = "N";
            Vidrio = "N";
            HierroForjado = "N";
            FibraNatural = "N";
            MaterialReciclado = "N";
            HiloPlastico = "N";
            Cereria = "N";
            AcabadoAlto = "N";
            AcabadoMedio = "N";
            AcabadoSencillo = "N";
            EstiloClasico = "N";
            EstiloContemporaneo = "N";
            EstiloRustico = "N";
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            NombreProducto = string.Empty;
            NombreTipoProducto = string.Empty;

        }

        public Artesania()
        {
            Inicializa();
        }

        #endregion CONSTRUCTORES

        #region MÉTODOS

        /// <summary>
        /// Insert, update and delete are each a single SQLBuild call with this instance; nothing is
        /// checked here first.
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
        /// Returns the profile's handicraft rows, plus placeholders when pIncluirTodos is true,
        /// sorted by product name; the argument pIdSocio fills both :IdPerfil and each item's
        /// IdPerfil.
        /// </summary>
        public static List<Artesania> Obtener(int pIdSocio, bool pIncluirTodos)
        {
            List<Artesania> lArtesanias = new List<Artesania>();
            Artesania _artesania = new Artesania();
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append(" select a.pk_artesania,");
            sbSQL.Append(" p.pk_producto,");
            sbSQL.Append(" p.nombre nombre_producto,");
            // The flag columns have no table alias, so they resolve only while no other table in
            // the FROM list has a column of the same name.
            sbSQL.Append(" textil,");
            sbSQL.Append(" madera,");
            sbSQL.Append(" cuero,");
            sbSQL.Append(" vidrio,");
            sbSQL.Append(" hierro_forjado,");
            sbSQL.Append(" fibra_natural,");
            sbSQL.Append(" material_reciclado,");
            sbSQL.Append(" hilo_plastico,");
            sbSQL.Append(" cereria,");
            sbSQL.Append(" estilo_clasico,");
            sbSQL.Append(" estilo_contemporaneo,");
            sbSQL.Append(" estilo_rustico,");
            sbSQL.Append(" acabado_alto,");
            sbSQL.Append(" acabado_medio,");
            sbSQL.Append(" acabado_sencillo,");
            sbSQL.Append(" tp.nombre");
            sbSQL.Append(" From mmt_artesania a, mmt_producto p, mmt_tipo_producto tp");
            // Only active handicraft rows joined to active products are listed.
            sbSQL.Append(" where a.estado_registro = 'A'");
            sbSQL.Append(" and a.fk_perfil = :IdPerfil");
            sbSQL.Append(" And a.fk_producto = p.pk_producto");
            sbSQL.Append(" And p.estado_registro = 'A'");
            sbSQL.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
            if (pIncluirTodos)
            {
                sbSQL.Append(" Union");
                // The placeholder select returns 0, the product id and name, 15 "N" literals and
                // the type name: 19 columns matching the first select by position, as UNION and
                // the index-based reads below require.
                sbSQL.Append(" select 0,");
                sbSQL.Append(" p.pk_producto,");
                sbSQL.Append(" p.nombre nombre_producto,");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" 'N',");
                sbSQL.Append(" tp.nombre");
                sbSQL.Append(" From mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c");
                sbSQL.Append(" where p.estado_registro = 'A'");
                sbSQL.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
                sbSQL.Append(" And tp.fk_categoria_producto = c.pk_categoria_producto");
                sbSQL.Append(" And c.fk_perfil_producto = 6");
                // Only active rows count here, matching the first select, so a product whose only
                // row for the profile is inactive comes back once, as a placeholder with
                // IdArtesania 0, rather than being dropped.
                sbSQL.Append(" And not exists (select 1 from mmt_artesania a where a.fk_perfil = :IdPerfil And a.fk_producto = p.pk_producto And a.estado_registro = 'A')");
            }

            // Sorts the whole union by its third column, nombre_producto.
            sbSQL.Append(" Order by 3");
            using (IDataReader dr = DBCommand.SqlCommand(sbSQL.ToString())
                                    .AddParameter(":IdPerfil", System.Data.DbType.String, pIdSocio)
                                    .ExecuteReader())
            {
                while (dr.Read())
                {
                    _artesania = new Artesania();
                    // Ids are parsed from text; a NULL would become empty text and int.Parse would
                    // throw FormatException before any list is returned.
                    _artesania.IdArtesania = int.Parse(dr.GetValue(0).ToString());
                    _artesania.IdProducto = int.Parse(dr.GetValue(1).ToString());
                    _artesania.NombreProducto = dr.GetValue(2).ToString();
                    // Indexes 3 to 17 follow the flag order of the select list, so adding a column
                    // to the query shifts every later index.
                    _artesania.Textil = dr.GetValue(3).ToString();
                    _artesania.Madera = dr.GetValue(4).ToString();
                    _artesania.Cuero = dr.GetValue(5).ToString();
                    _artesania.Vidrio = dr.GetValue(6).ToString();
                    _artesania.HierroForjado = dr.GetValue(7).ToString();
                    _artesania.FibraNatural = dr.GetValue(8).ToString();
                    _artesania.MaterialReciclado = dr.GetValue(9).ToString();
                    _artesania.HiloPlastico = dr.GetValue(10).ToString();
                    _artesania.Cereria = dr.GetValue(11).ToString();
                    _artesania.EstiloClasico = dr.GetValue(12).ToString();
                    _artesania.EstiloContemporaneo = dr.GetValue(13).ToString();
                    _artesania.EstiloRustico = dr.GetValue(14).ToString();
                    _artesania.AcabadoAlto = dr.GetValue(15).ToString();
                    _artesania.AcabadoMedio = dr.GetValue(16).ToString();
                    _artesania.AcabadoSencillo = dr.GetValue(17).ToString();
                    _artesania.NombreTipoProducto = dr.GetValue(18).ToString();
                    // The profile is not selected, so it is copied from the argument onto real and
                    // placeholder rows alike.
                    _artesania.IdPerfil = pIdSocio;
                    lArtesanias.Add(_artesania);
                }
            }
            return lArtesanias;
        }
        #endregion FUNCIONES ESTÁTICAS
    }
}
