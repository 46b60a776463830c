/*
 * Maps rows of MMT_MUEBLE to objects and reads them back for one profile. Column attributes tie
 * each persisted property to a table column. NombreProducto and NombreTipoProducto carry no
 * attribute, and Obtener fills them from the joined product and product-type tables. Insertar,
 * Actualizar and Borrar hand the whole instance to SQLBuild, so the property values at call time
 * are what get used. Obtener runs one SQL query, which can be widened by a UNION that adds
 * products with no stored row, and turns each reader row into a fresh instance.
 */
using System;
using System.Data;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Style, material and finish flags are strings, not booleans: the constructor sets each to
    /// 'N', and Obtener copies the stored text as it is, with no conversion.
    /// </summary>
    [Table(Name = "MMT_MUEBLE")]
    public class Mueble
    {
        [Column(Name = "PK_MUEBLE", DbType = "int", IsPrimaryKey = true)]
        public Int32 IdMueble { get; set; }

        [Column(Name = "FK_PRODUCTO", DbType = "int", IsPrimaryKey = false)]
        public Int32 IdProducto { get; set; }

        [Column(Name = "FK_PERFIL", DbType = "int", IsPrimaryKey = false)]
        public Int32 IdPerfil { get; set; }

        [Column(Name = "ESTILO_CLASICO", DbType = "string", IsPrimaryKey = false)]
        public String EstiloClasico { get; set; }

        [Column(Name = "ESTILO_CONTEMPORANEO", DbType = "string", IsPrimaryKey = false)]
        public String EstiloContemporaneo { get; set; }

        [Column(Name = "ESTILO_RUSTICO", DbType = "string", IsPrimaryKey = false)]
        public String EstiloRustico { get; set; }

        [Column(Name = "MADERA_SOLIDA", DbType = "string", IsPrimaryKey = false)]
        public String MaterialMaderaSolida { get; set; }

        [Column(Name = "AGLOMERADO", DbType = "string", IsPrimaryKey = false)]
        public String MaterialAglomerado { get; set; }

        [Column(Name = "BAMBU", DbType = "string", IsPrimaryKey = false)]
        public String MaterialBambu { get; set; }

        [Column(Name = "TEKA", DbType = "string", IsPrimaryKey = false)]
        public String MaterialTeka { get; set; }

        [Column(Name = "FIBRA_NATURAL", DbType = "string", IsPrimaryKey = false)]
        public String MaterialFibraNatural { get; set; }

        [Column(Name = "HIERRO", DbType = "string", IsPrimaryKey = false)]
        public String MaterialHierro { get; set; }

        [Column(Name = "SINTETICO", DbType = "string", IsPrimaryKey = false)]
        public String MaterialSintetico { get; set; }

        [Column(Name = "OTRO", DbType = "string", IsPrimaryKey = false)]
        public String MaterialOtro { get; set; }

        [Column(Name = "ACABADO_ALTO", DbType = "string", IsPrimaryKey = false)]
        public String AcabadoAlto { get; set; }

        [Column(Name = "ACABADO_INTERMEDIO", DbType = "string", IsPrimaryKey = false)]
        public String AcabadoIntermedio { get; set; }

        [Column(Name = "ACABADO_MEDIO", DbType = "string", IsPrimaryKey = false)]
        public String AcabadoMedio { get; set; }

        [Column(Name = "ACABADO_SENCILLO", DbType = "string", IsPrimaryKey = false)]
        public String AcabadoSencillo { get; set; }

        [Column(Name = "VOLUMEN", DbType = "string", IsPrimaryKey = false)]
        public String Volumen { get; set; }

        [Column(Name = "FRECUENCIA", DbType = "string", IsPrimaryKey = false)]
        public String Frecuencia { get; set; }

        /// <summary>
        /// Of the mapped columns, only this one is marked UpdateCheck.Never, the LINQ to SQL flag
        /// that leaves a column out of update conflict checks.
        /// </summary>
        [Column(Name = "USUARIO_INGRESA", DbType = "string", IsPrimaryKey = false, UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(Name = "USUARIO_MODIFICA", DbType = "string", IsPrimaryKey = false)]
        public String UsuarioModifica { get; set; }

        [Column(Name = "FECHA_MODIFICA", DbType = "datetime", IsPrimaryKey = false)]
        public DateTime FechaModifica { get; set; }

        /// <summary>
        /// Has no Column attribute; Obtener fills it from p.nombre of the joined product table.
        /// </summary>
        public String NombreProducto { get; set; }

        /// <summary>
        /// Filled by Obtener from tp.nombre; Inicializa does not set it, so it is null until a
        /// read.
        /// </summary>
        public String NombreTipoProducto { get; set; }


        /// <summary>
        /// Gives every flag 'N' and every free-text field an empty string, so a new instance holds
        /// no null there; FechaModifica and NombreTipoProducto are not touched and keep their type
        /// defaults.
        /// </summary>
        private void Inicializa()
        {
            IdMueble = 0;
            IdProducto = 0;
            IdPerfil = 0;
            EstiloClasico = "N";
            EstiloContemporaneo = "N";
            EstiloRustico = "N";
            MaterialAglomerado = "N";
            MaterialBambu = "N";
            MaterialFibraNatural = "N";
            MaterialHierro = "N";
            MaterialMaderaSolida = "N";
            MaterialOtro = "N";
            MaterialSintetico = "N";
            MaterialTeka = "N";
            AcabadoAlto = "N";
            AcabadoIntermedio = "N";
            AcabadoMedio = "N";
            AcabadoSencillo = "N";
            Volumen = string.Empty;
            Frecuencia = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            NombreProducto = string.Empty;
        }


        /// <summary>
        /// Obtener builds each result row from this constructor, so every row starts from the same
        /// defaults before the reader overwrites them.
        /// </summary>
        public Mueble()
        {
            Inicializa();
        }

        /// <summary>
        /// The three write methods keep no state of their own: each passes this instance to
        /// SQLBuild, so whatever the properties hold at call time is what gets used.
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

        /// <summary>
        /// pIdSocio is bound as :IdPerfil and copied into IdPerfil of each result, because the
        /// query selects no fk_perfil column. With pIncluirTodos false, only stored active rows for
        /// that profile come back. With true, the query also adds every active product whose
        /// category profile is 4 and which has no active row for this profile.
        /// </summary>
        public static List<Mueble> Obtener(int pIdSocio, bool pIncluirTodos)
        {
            List<Mueble> muebles = new List<Mueble>();
            Mueble mueble = new Mueble();

            StringBuilder lstrBuilder = new StringBuilder();

            // The order of the select list is a contract with the reader loop: column i here is
            // read by GetValue(i) below, so inserting or moving a column shifts every later index.
            lstrBuilder.Append(" select m.pk_mueble,");
            lstrBuilder.Append(" p.pk_producto,");
            lstrBuilder.Append(" p.nombre nombre_producto,");
            lstrBuilder.Append(" estilo_clasico,");
            lstrBuilder.Append(" estilo_contemporaneo,");
            lstrBuilder.Append(" estilo_rustico,");
            lstrBuilder.Append(" madera_solida,");
            lstrBuilder.Append(" aglomerado,");
            lstrBuilder.Append(" bambu,");
            lstrBuilder.Append(" teka,");
            lstrBuilder.Append(" fibra_natural,");
            lstrBuilder.Append(" hierro,");
            lstrBuilder.Append(" sintetico,");
            lstrBuilder.Append(" otro,");
            lstrBuilder.Append(" acabado_alto,");
            lstrBuilder.Append(" acabado_intermedio,");
            lstrBuilder.Append(" acabado_medio,");
            lstrBuilder.Append(" acabado_sencillo,");
            lstrBuilder.Append(" volumen,");
            lstrBuilder.Append(" frecuencia,");
            lstrBuilder.Append(" tp.nombre");
            lstrBuilder.Append(" From mmt_mueble m, mmt_producto p, mmt_tipo_producto tp");
            // A row passes only if estado_registro is 'A' in both the MMT_MUEBLE and product
            // tables. The comma joins act as inner joins through fk_producto and fk_tipo_producto,
            // so a row whose product or type is missing is dropped.
            lstrBuilder.Append(" where m.estado_registro = 'A'");
            lstrBuilder.Append(" and m.fk_perfil = :IdPerfil");
            lstrBuilder.Append(" And m.fk_producto = p.pk_producto");
            lstrBuilder.Append(" And p.estado_registro = 'A'");
            lstrBuilder.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");

            // The second branch returns the same 21 columns in the same order, as UNION requires:
            // 0 in place of pk_mueble, 'N' for the fifteen flags, and '' for volumen and
            // frecuencia.
            if (pIncluirTodos)
            {
                lstrBuilder.Append(" Union");
                lstrBuilder.Append(" select 0,");
                lstrBuilder.Append(" p.pk_producto,");
                lstrBuilder.Append(" p.nombre nombre_producto,");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" 'N',");
                lstrBuilder.Append(" '',");
                lstrBuilder.Append(" '',");
                lstrBuilder.Append(" tp.nombre");
                lstrBuilder.Append(" From mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c");
                lstrBuilder.Append(" where p.estado_registro = 'A'");
                lstrBuilder.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
                lstrBuilder.Append(" And tp.fk_categoria_producto = c.pk_categoria_producto");
                lstrBuilder.Append(" And c.fk_perfil_producto = 4");
                // NOT EXISTS keeps products that already have an active row for this profile out
                // of the second branch, so each product appears once. For example, a product with
                // a stored row returns its real pk_mueble from the first branch and no 0 row.
                lstrBuilder.Append(" And not exists (select 1 from mmt_mueble m where m.fk_perfil = :IdPerfil And m.fk_producto = p.pk_producto And m.estado_registro = 'A')");
            }

            // Order by 3 sorts on the third select column, nombre_producto, across both branches
            // of the UNION.
            lstrBuilder.Append(" Order by 3");

            // The :IdPerfil name appears in both branches but is bound once; the using block
            // closes the reader even if a Parse call throws.
            using (IDataReader lobjDataReader = DBCommand.SqlCommand(lstrBuilder.ToString()).AddParameter(":IdPerfil", System.Data.DbType.String, pIdSocio).ExecuteReader())
            {
                while (lobjDataReader.Read())
                {
                    mueble = new Mueble();

                    // Int32.Parse over ToString() needs a numeric value: a DBNull turns into an
                    // empty string, and Parse then throws FormatException. An IdMueble of 0 marks
                    // a row from the UNION branch, the same value the constructor gives.
                    mueble.IdMueble = Int32.Parse(lobjDataReader.GetValue(0).ToString());
                    mueble.IdProducto = Int32.Parse(lobjDataReader.GetValue(1).ToString());
                    mueble.NombreProducto = lobjDataReader.GetValue(2).ToString();
                    mueble.EstiloClasico = lobjDataReader.GetValue(3).ToString();
                    mueble.EstiloContemporaneo = lobjDataReader.GetValue(4).ToString();
                    mueble.EstiloRustico = lobjDataReader.GetValue(5).ToString();
                    mueble.MaterialMaderaSolida = lobjDataReader.GetValue(6).ToString();
                    mueble.MaterialAglomerado = lobjDataReader.GetValue(7).ToString();
                    mueble.MaterialBambu = lobjDataReader.GetValue(8).ToString();
                    mueble.MaterialTeka = lobjDataReader.GetValue(9).ToString();
                    mueble.MaterialFibraNatural = lobjDataReader.GetValue(10).ToString();
                    mueble.MaterialHierro = lobjDataReader.GetValue(11).ToString();
                    mueble.MaterialSintetico = lobjDataReader.GetValue(12).ToString();
                    mueble.MaterialOtro = lobjDataReader.GetValue(13).ToString();
                    mueble.AcabadoAlto = lobjDataReader.GetValue(14).ToString();
                    mueble.AcabadoIntermedio = lobjDataReader.GetValue(15).ToString();
                    mueble.AcabadoMedio = lobjDataReader.GetValue(16).ToString();
                    mueble.AcabadoSencillo = lobjDataReader.GetValue(17).ToString();
                    // For UNION rows, the '' literal comes back either as an empty string or as
                    // DBNull, and ToString turns DBNull into an empty string, so Volumen and
                    // Frecuencia end up empty either way.
                    mueble.Volumen = lobjDataReader.GetValue(18).ToString();
                    mueble.Frecuencia = lobjDataReader.GetValue(19).ToString();
                    mueble.NombreTipoProducto = lobjDataReader.GetValue(20).ToString();
                    mueble.IdPerfil = pIdSocio;

                    muebles.Add(mueble);
                }
            }
            return muebles;
        }
    }
}
