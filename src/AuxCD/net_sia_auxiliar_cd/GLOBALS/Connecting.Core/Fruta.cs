using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Representa los datos de una fruta
    /// </summary>
    [Table(Name = "MMT_FRUTA")]
    public class Fruta
    {
        /// <summary>
        /// Obtiene el ID de la fruta en la BD
        /// </summary>
        [Column(Name = "PK_FRUTA", IsPrimaryKey = true, IsDbGenerated = false, DbType = "int")]
        public int IdFruta { get; set; }
        /// <summary>
        /// Obtiene el ID del producto de la fruta
        /// </summary>
        [Column(Name = "FK_PRODUCTO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "int")]
        public int IdProducto { get; set; }
        /// <summary>
        /// Obtiene el usuario que creo el registro
        /// </summary>
        [Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }
        /// <summary>
        /// Obtiene el usuario que modifico el registro
        /// </summary>
        [Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }
        /// <summary>
        /// Obtiene la fecha de modificación
        /// </summary>
        [Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }
        /// <summary>
        /// Obtiene el identificador del perfil relacionado con este registro
        /// </summary>
        [Column(Name = "FK_PERFIL", IsPrimaryKey = false, IsDbGenerated = false, DbType = "int", UpdateCheck = UpdateCheck.Never)]
        public int IdPerfil { get; set; }
        /// <summary>
        /// Obtiene el indicador de estacionalidad
        /// </summary>
        [Column(Name = "ESTACIONALIDAD", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Estacionalidad { get; set; }   
        /// <summary>
        /// Obtiene si la fruta es vendida fresco
        /// </summary>
        [Column(Name = "FRESCO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Fresco { get; set; }
        /// <summary>
        /// Obtiene si la fruta es vendida con corte fresco
        /// </summary>
        [Column(Name = "CORTE_FRESCO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string CorteFresco { get; set; }
        /// <summary>
        /// Obtiene si la fruta es listo de comer
        /// </summary>
        [Column(Name = "LISTO_COMER", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string ListoComer { get; set; }
        /// <summary>
        /// Indica si la fruta es pre empacada
        /// </summary>
        [Column(Name = "PRE_EMPACADO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string PreEmpacado { get; set; }
        /// <summary>
        /// Indica si la fruta es empacada
        /// </summary>
        [Column(Name = "EMPACADO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Empacado { get; set; }
        /// <summary>
        /// Indica si la fruta es congelada
        /// </summary>
        [Column(Name = "CONGELADOS", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Congelados { get; set; }
        /// <summary>
        /// Indica si la fruta es enlatada
        /// </summary>
        [Column(Name = "PRESERVADOS_ENLATADOS", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string PreservadosEnlatados { get; set; }
        /// <summary>
        /// Indica si la fruta es organica
        /// </summary>
        [Column(Name = "ORGANICO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Organico { get; set; }
        /// <summary>
        /// Nombre del producto
        /// </summary>
        public string NombreProducto { get; set; }
        /// <summary>
        /// Nombre del tipo de producto
        /// </summary>
        public string NombreTipoProducto { get; set; }
        /// <summary>
        /// Inicializa los atributos de la clase
        /// </summary>
        private void Inicializa()
        {
            // The IDs start at 0, the same value Obtener gives placeholder rows that have no
            // stored record.
            IdFruta = 0;
            IdProducto = 0;
            IdPerfil = 0;
            Estacionalidad = string.Empty;    
            Fresco = string.Empty;
            CorteFresco = string.Empty;
            ListoComer = string.Empty;
            PreEmpacado = string.Empty;           
            Congelados = string.Empty;
            PreservadosEnlatados = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            NombreProducto = string.Empty;
            Organico = string.Empty;
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public Fruta()
        {
            Inicializa();
        }
        /// <summary>
        /// Inserta el registro
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }
        /// <summary>
        /// Actualiza el registro
        /// </summary>
        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }
        /// <summary>
        /// Elimina el registro
        /// </summary>
        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }
        /// <summary>
        /// Obtiene el listado de frutas
        /// </summary>
        /// <param name="pIdSocio">Id del socio al que pertenece el listado de frutas</param>
        /// <param name="pIncluirTodos">Indica si se incluyen todos los productos del tipo fruta</param>
        /// <returns>Regresa el listado de frutas</returns>
        public static List<Fruta> Obtener(int pIdSocio, bool pIncluirTodos)
        {
            // Returns the profile's active fruit records, plus, when pIncluirTodos is true, one
            // placeholder row for each eligible product that has no active record for that profile
            // yet.
            List<Fruta> lista = new List<Fruta>();

            Fruta fruta = new Fruta();

            StringBuilder sb = new StringBuilder();
            sb.Append(" select m.pk_fruta,");
            sb.Append(" p.pk_producto,");
            sb.Append(" p.nombre nombre_producto,");
            sb.Append(" m.estacionalidad,");
            sb.Append(" m.fresco,");
            sb.Append(" m.corte_fresco,");
            sb.Append(" m.listo_comer,");
            sb.Append(" m.pre_empacado,");
            sb.Append(" m.empacado,");
            sb.Append(" m.congelados,");
            sb.Append(" m.preservados_enlatados,");
            sb.Append(" tp.nombre,");
            sb.Append(" m.organico");            
            sb.Append(" From mmt_fruta m, mmt_producto p, mmt_tipo_producto tp");
            sb.Append(" Where m.estado_registro = 'A'");
            // pIdSocio is matched against fk_perfil here and again in the subquery below; both
            // must use the same value or products would appear twice or not at all.
            sb.Append(" And m.fk_perfil = " + pIdSocio);
            sb.Append(" And p.pk_producto = m.fk_producto");
            sb.Append(" And p.estado_registro = 'A'");
            sb.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");

            // Both branches of the union must keep the same thirteen columns in the same order,
            // because the reader maps them by position (0 to 12).
            if (pIncluirTodos)
            {
                sb.Append(" union");
                // Placeholder rows carry pk_fruta 0 and 'N' in every flag, so a caller can tell an
                // unregistered product by IdFruta == 0.
                sb.Append(" select 0 pk_fruta,");
                sb.Append(" p.pk_producto,");
                sb.Append(" p.nombre nombre_producto,");
                sb.Append(" 'N' estacionalidad,");
                sb.Append(" 'N' fresco,");
                sb.Append(" 'N' corte_fresco,");
                sb.Append(" 'N' listo_comer,");
                sb.Append(" 'N' pre_empacado,");
                sb.Append(" 'N' empacado,");
                sb.Append(" 'N' congelados,");
                sb.Append(" 'N' preservados_enlatados,");
                sb.Append(" tp.nombre,");
                sb.Append(" 'N' organico");
                sb.Append(" From mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c");
                sb.Append(" Where p.estado_registro = 'A'");
                sb.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
                sb.Append(" And tp.fk_categoria_producto = c.pk_categoria_producto");
                // Only products whose category has fk_perfil_producto 2 are offered as
                // placeholders.
                sb.Append(" And c.fk_perfil_producto = 2");
                // This excludes products that already have an active record for the profile, so
                // the same product never shows up as both a real row and a placeholder.
                sb.Append(" And not exists ( select 1");
                sb.Append(" from  mmt_fruta m");
                sb.Append(" where m.fk_producto =  p.pk_producto");
                sb.Append(" and m.fk_perfil = " + pIdSocio);
                sb.Append(" and m.estado_registro = 'A'");
                sb.Append(" )");
            }

            // Positional ordering applies to the whole union: column 12 is tp.nombre (the type
            // name), then column 3 is nombre_producto. For example, all products of one type come
            // together, sorted by name. Adding or moving a column in the select lists shifts these
            // positions.
            sb.Append(" Order by 12,3");

            using (IDataReader datos = DBCommand.SqlCommand(sb.ToString()).ExecuteReader())
            {
                while (datos.Read())
                {
                    fruta = new Fruta();
                    // The key columns are read through ToString and int.Parse, so a NULL there
                    // becomes an empty string and int.Parse throws FormatException.
                    fruta.IdFruta = int.Parse(datos.GetValue(0).ToString());
                    fruta.IdProducto = int.Parse(datos.GetValue(1).ToString());
                    fruta.NombreProducto = datos.GetValue(2).ToString();
                    // A NULL flag column becomes an empty string, not 'N'.
                    fruta.Estacionalidad = datos.GetValue(3).ToString();
                    fruta.Fresco = datos.GetValue(4).ToString();
                    fruta.CorteFresco = datos.GetValue(5).ToString();
                    fruta.ListoComer = datos.GetValue(6).ToString();
                    fruta.PreEmpacado = datos.GetValue(7).ToString();
                    fruta.Empacado = datos.GetValue(8).ToString();
                    fruta.Congelados = datos.GetValue(9).ToString();
                    fruta.PreservadosEnlatados = datos.GetValue(10).ToString();
                    // Reader index 11 is tp.nombre, which is column 12 of the ORDER BY, because
                    // the reader counts from 0 and SQL positions count from 1.
                    fruta.NombreTipoProducto = datos.GetValue(11).ToString();
                    fruta.Organico = datos.GetValue(12).ToString();
                    // fk_perfil is not selected, so it is filled in from the filter value.
                    // Placeholder rows therefore also carry the profile that Insertar would need.
                    fruta.IdPerfil = pIdSocio;
                    lista.Add(fruta);
                }
            }

            return lista;
        }
    }
}
