/*
 * Maps a profile's manufacturing records to MMT_MANUFACTURA and lists them for editing. The Column
 * attributes tie each persisted property to its column. Seleccionado, NombreProducto and
 * NombreTipoProducto have no attribute and are filled only by Obtener, from joined product and
 * product-type rows. Insertar, Actualizar and Borrar hand the whole object to SQLBuild, so the
 * mapped properties must hold their final values first. Obtener builds one SQL text, runs it
 * through DBCommand and turns each row into a new instance.
 */
using System.Data;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;
using System.Collections.Generic;
using System.Text;

namespace Connecting.Core
{
    [Table(Name = "MMT_MANUFACTURA")]
    public class Manufactura
    {
        #region Propiedades
        [Column(IsPrimaryKey = true, Name = "PK_MANUFACTURA", IsDbGenerated = false, DbType = "int")]
        public int IdManufactura { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PRODUCTO", IsDbGenerated = false, DbType = "int")]
        public int IdProducto { get; set; }

        /// <summary>
        /// UpdateCheck.Never is the LINQ to SQL setting that leaves a column out of optimistic
        /// concurrency checks; UsuarioIngresa carries it too.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_PERFIL", IsDbGenerated = false, DbType = "int", UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public int IdPerfil { get; set; }

        [Column(IsPrimaryKey = false, Name = "CANTIDAD", IsDbGenerated = false, DbType = "string")]
        public string Cantidad { get; set; }

        [Column(IsPrimaryKey = false, Name = "FRECUENCIA_DESPACHO", IsDbGenerated = false, DbType = "string")]
        public string FrecuenciaDespacho { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public System.DateTime FechaModifica { get; set; }       

        public bool Seleccionado { get; set; }

        public string NombreProducto { get; set; }

        public string NombreTipoProducto { get; set; }
        
        #endregion

        #region Inicializacion

        /// <summary>
        /// Strings start as empty text rather than null, so callers can compare or concatenate them
        /// at once; FechaModifica is not set here and keeps DateTime's minimum value.
        /// </summary>
        private void Inicializa()
        {
            this.IdManufactura = 0;
            this.IdProducto = 0;
            this.IdPerfil = 0;
            this.Cantidad = string.Empty;
            this.FrecuenciaDespacho = string.Empty;
            this.UsuarioIngresa = string.Empty;
            this.UsuarioModifica = string.Empty;
            this.Seleccionado = false;
            this.NombreProducto = string.Empty;
            this.NombreTipoProducto = string.Empty;
        }

        #endregion

        #region Constructor
        public Manufactura()
        {
            Inicializa();
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Inserta el objeto en la BD.
        /// </summary>        
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }

        /// <summary>
        /// Actualiza el regitro que corresponda a la PK del objeto
        /// </summary>        
        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        /// <summary>
        /// Borra el objeto en la BD
        /// </summary>        
        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }        

       
        /// <summary>
        /// Returns the profile's active manufacturing rows, and with pTodos also every active
        /// product of the manufacturing category that the profile does not yet have. Example: a
        /// profile holding product 7, with pTodos true, gets product 7 with its id, quantity and
        /// Seleccionado true. It also gets each other eligible product with IdManufactura 0, empty
        /// Cantidad and FrecuenciaDespacho, and Seleccionado false.
        /// </summary>
        public static List<Manufactura> Obtener(int pIdPerfil, bool pTodos)
        {
            List<Manufactura> retorno = new List<Manufactura>();
            Manufactura man = new Manufactura();            
            
            StringBuilder sql = new StringBuilder();
            sql.Append(" select m.pk_manufactura,");
            sql.Append(" p.pk_producto,");
            sql.Append(" p.nombre nombre_producto,");
            sql.Append(" m.cantidad,");
            sql.Append(" m.frecuencia_despacho,");
            sql.Append(" 1 seleccionado,");
            sql.Append(" tp.nombre");
            sql.Append(" From mmt_manufactura m, mmt_producto p, mmt_tipo_producto tp");
            sql.Append(" Where m.estado_registro = 'A'");
            sql.Append(" And m.fk_perfil = " + pIdPerfil);
            sql.Append(" And p.pk_producto = m.fk_producto");
            sql.Append(" And p.estado_registro = 'A'");
            sql.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");            

            // The NOT EXISTS in this second UNION branch skips products the profile already has,
            // so a product never shows up both as a stored row and as a candidate.
            if (pTodos)
            {
                sql.Append(" union");
                sql.Append(" select 0 pk_manufactura,");
                sql.Append(" p.pk_producto,");
                sql.Append(" p.nombre nombre_producto,");
                sql.Append(" '' cantidad,");
                sql.Append(" '' frecuencia_despaho,");
                sql.Append(" 0 seleccionado,");
                sql.Append(" tp.nombre");
                sql.Append(" From mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c");
                sql.Append(" Where p.estado_registro = 'A'");
                sql.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
                sql.Append(" And tp.fk_categoria_producto = c.pk_categoria_producto");
                sql.Append(" And c.fk_perfil_producto = 1");//Manufactura
                sql.Append(" And not exists ( select 1");
                sql.Append(" from  mmt_manufactura m");
                sql.Append(" where m.fk_producto =  p.pk_producto");
                sql.Append(" and m.fk_perfil = " + pIdPerfil);
                sql.Append(" and m.estado_registro = 'A'");
                sql.Append(" ) ");
            }

            // Positions 7 and 3 are the product-type name and the product name, so rows are
            // grouped by type and sorted by name within it; this works for both branches because
            // they share the same column order.
            sql.Append(" Order by 7,3");
            

            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).ExecuteReader())
            {
                while (dr.Read())
                {
                    man = new Manufactura();
                    // Reads are by position, so both SELECT lists must keep their columns in step
                    // with these indexes.
                    man.IdManufactura = int.Parse(dr.GetValue(0).ToString());
                    man.IdProducto = int.Parse(dr.GetValue(1).ToString());
                    man.NombreProducto = dr.GetValue(2).ToString();
                    // The candidate rows select '' here; whether the database returns that as
                    // empty text or as NULL, ToString yields an empty string.
                    man.Cantidad = dr.GetValue(3).ToString();
                    man.FrecuenciaDespacho = dr.GetValue(4).ToString();
                    man.Seleccionado = dr.GetValue(5).ToString().Equals("1");
                    man.NombreTipoProducto = dr.GetValue(6).ToString();
                    // The profile id is not selected; it is copied from the argument, which the
                    // first branch already filters on.
                    man.IdPerfil = pIdPerfil;
                    retorno.Add(man);
                }
            }

            return retorno;
        }

        #endregion
    }
}
