/*
 * Maps the MMT_PRODUCTO table to an entity whose column attributes let SQLBuild insert and update
 * it as a whole, while hand-written SQL covers loading one product, soft deletion and listing.
 * Fill and Borrar both key on IdProducto, so set it before calling them. Obtener() fills the extra
 * type, category and profile properties from joined tables, and Fill fills only the category id;
 * the other finders leave them at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core{
    /// <summary>
    /// Tabla: MMT_PRODUCTO
    /// </summary>
    [Table(Name="MMT_PRODUCTO")]
    public class MmtProducto{
        /// <summary>
        /// Atributo que representa a la columna PK_PRODUCTO:
        /// Campo ID Tipo
        /// PK_PRODUCTO NUMBER(10)		PRIMARY KEY
        /// </summary>
        [Column(IsPrimaryKey=true,Name="PK_PRODUCTO",IsDbGenerated=false,DbType="Int32")]
        public Int32 IdProducto {get;set;}

        /// <summary>
        /// Atributo que representa a la columna NOMBRE:
        /// Campo ID Tipo
        /// NOMBRE	VARCHAR2(100)		NOT NULL
        /// </summary>
        [Column(IsPrimaryKey=false,Name="NOMBRE",IsDbGenerated=false,DbType="string")]
        public String NombreProducto {get;set;}

        /// <summary>
        /// Atributo que representa a la columna FK_TIPO_PRODUCTO:
        /// Campo ID Tipo
        /// FK_TIPO_PRODUCTO NUMBER(10)		FOREIGN KEY, NOT NULL
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FK_TIPO_PRODUCTO",IsDbGenerated=false,DbType="Int32",UpdateCheck=UpdateCheck.Never)]
        public Int32 IdTipoProducto {get;set;}
        
        /// <summary>
        /// Marked UpdateCheck.Never, the same as IdTipoProducto.
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_INGRESA",IsDbGenerated=false,DbType="string",UpdateCheck=UpdateCheck.Never)]
        public String UsuarioIngresa {get;set;}

        /// <summary>
        /// Atributo que representa a la columna USUARIO_MODIFICA:
        /// Campo ID Tipo
        /// USUARIO_MODIFICA Varchar2(50)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_MODIFICA",IsDbGenerated=false,DbType="string")]
        public String UsuarioModifica {get;set;}
        
        /// <summary>
        /// Atributo que representa a la columna FECHA_MODIFICA:
        /// Campo ID Tipo
        /// FECHA_MODIFICA Date
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FECHA_MODIFICA",IsDbGenerated=false,DbType="datetime")]
        public DateTime FechaModifica {get;set;}

        /// <summary>
        /// Carries no Column attribute, so it is not a mapped column; only the parameterless
        /// Obtener fills it, from mmt_tipo_producto.nombre.
        /// </summary>
        public String NombreTipo { get; set; }

        /// <summary>
        /// Set by Fill and by the parameterless Obtener from the type's fk_categoria_producto; it
        /// stays 0 otherwise.
        /// </summary>
        public Int32 IdCategoria { get; set; }

        public String NombreCategoria { get; set; }

        /// <summary>
        /// Filled only by the parameterless Obtener through the category's fk_perfil_producto.
        /// </summary>
        public Int32 IdPerfilProducto { get; set; }

        public String NombrePerfilProducto { get; set; }
        /// <summary>
        /// Metodo que inicializa las entidades
        /// </summary>
        private void Inicializa(){
            // Defaults to empty strings, 0 and DateTime.MinValue, so a product that was never
            // loaded has no null properties.
            IdProducto = 0;
            NombreProducto = string.Empty;
            IdTipoProducto = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = String.Empty;
            FechaModifica = DateTime.MinValue;
            NombreTipo = string.Empty;
            IdCategoria = 0;
            NombreCategoria = string.Empty;
            IdPerfilProducto = 0;
            NombrePerfilProducto = string.Empty;
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public MmtProducto(){
            Inicializa();
        }

        /// <summary>
        /// Insertar los datos en la tabla MMT_PRODUCTO, llenando todos los campos
        /// </summary>
        public void Insertar(){
            SQLBuild.ExecuteInsertStatement(this,true);
        }
        /// <summary>
        /// Actualizar los datos en la tabla MMT_PRODUCTO, actualizando todos los campos
        /// </summary>
        public void Actualizar(){
            SQLBuild.ExecuteUpdateStatement(this);
        }
        /// <summary>
        /// Actualiza Informacion
        /// </summary>
        public void Fill() {
            // Inner join with mmt_tipo_producto, so a product whose type row is missing returns no
            // row and nothing is changed.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("  Select");
            sbSql.Append(" s.pk_producto,");
            sbSql.Append(" s.FK_TIPO_PRODUCTO,");
            // The aliases have no effect on reading, because the reader below takes columns by
            // position.
            sbSql.Append(" s.NOMBRE Producto ");
            sbSql.Append(" ,tp.fk_categoria_producto IdCategoria");
            sbSql.Append(" from mmt_producto s , mmt_tipo_producto tp");
            sbSql.Append(" Where s.fk_tipo_producto = tp.pk_tipo_producto");
            // IdProducto is an Int32, so formatting it straight into the SQL gives a plain number
            // literal, for example "and s.pk_producto = 42".
            sbSql.Append(string.Format(" and s.pk_producto = {0}", IdProducto));

            using (IDataReader reader = DBCommand.SqlCommand(sbSql.ToString()).ExecuteReader())
            {
                // If no row matches, every property keeps the value it had before the call.
                if (reader.Read())
                {
                    IdProducto = Int32.Parse(reader.GetValue(0).ToString());

                    // A NULL type or category keeps the current value (0 after construction)
                    // instead of failing in Int32.Parse.
                    if(!reader.IsDBNull(1))
                        IdTipoProducto = Int32.Parse(reader.GetValue(1).ToString());

                    NombreProducto = reader.GetValue(2).ToString();

                    if (!reader.IsDBNull(3))
                        IdCategoria = Int32.Parse(reader.GetValue(3).ToString());
                }
            }
        }

        /// <summary>
        /// Borra el producto en forma logica
        /// de la tabla
        /// </summary>
        public void Borrar(String pUsuario)
        {
            // Soft delete: the row stays in the table, only estado_registro becomes 'B', so the
            // active-only Obtener queries no longer return it.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Update MMT_PRODUCTO");
            sbSql.Append(" set");
            sbSql.Append(" estado_registro = 'B'");
            sbSql.Append(",usuario_anulacion = :usuario");
            sbSql.Append(" ,fecha_anulacion = Sysdate");
            sbSql.Append(" where PK_PRODUCTO = :idProducto ");

            // A null pUsuario is sent as an empty string.
            DBCommand.SqlCommand(sbSql.ToString())
                .AddParameter(":usuario", DbType.String, pUsuario ?? string.Empty)
                .AddParameter(":idProducto", DbType.Int32, IdProducto)
                .ExecuteNonQuery();
        }
        /// <summary>
        /// Obtiene todos los productos
        /// </summary>
        /// <param name="pTipoProducto">Tipo de producto</param>
        /// <returns>Coleccion</returns>
        public static List<MmtProducto> Obtener(Int32 pTipoProducto) {
            StringBuilder sbSql = new StringBuilder();

            sbSql.Append(" Select pk_producto,");
            sbSql.Append(" fk_tipo_producto,");
            sbSql.Append(" nombre");
            sbSql.Append(" from mmt_producto");
            sbSql.Append(" Where estado_registro = 'A'");
            // pTipoProducto is an Int32 appended as digits, for example 7 gives "And
            // fk_tipo_producto = 7".
            sbSql.Append(" And fk_tipo_producto = " + pTipoProducto);
            sbSql.Append(" order by nombre");

            // Only pk_producto, fk_tipo_producto and nombre are selected, so the names, category
            // and profile stay at the defaults from Inicializa.
            return SQLBuild.Get<MmtProducto>(new MmtProducto(), sbSql.ToString());
        }

        /// <summary>
        /// Retorna todos los productos
        /// </summary>
        /// <returns>colleccion</returns>
        public static List<MmtProducto> Obtener()
        {
            List<MmtProducto> lProductos = new List<MmtProducto>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Select pk_producto ");
            sbSql.Append(" ,p.nombre");
            sbSql.Append(" ,tp.pk_tipo_producto");
            sbSql.Append(" ,tp.nombre ");
            sbSql.Append(" ,cp.nombre");
            sbSql.Append(" ,cp.pk_categoria_producto");
            sbSql.Append(" ,pp.pk_perfil_producto");
            sbSql.Append(" ,pp.nombre_perfil_producto");
            // A chain of inner joins from product to type, type to category and category to
            // profile; an active product is left out if any link in that chain is missing.
            sbSql.Append(" from mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto cp,");
            sbSql.Append(" mmt_perfil_producto pp");
            sbSql.Append(" Where p.estado_registro = 'A'");
            sbSql.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
            sbSql.Append(" and tp.fk_categoria_producto = cp.pk_categoria_producto");
            sbSql.Append(" and cp.fk_perfil_producto = pp.pk_perfil_producto");
            sbSql.Append(" order by p.nombre");

            // Values are read by position, so the order of the select list above must match the
            // indexes used here.
            using (IDataReader reader = DBCommand.SqlCommand(sbSql.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtProducto obj = new MmtProducto();
                    // These ids are parsed without an IsDBNull check, so each selected id column
                    // must hold a number.
                    obj.IdProducto = Int32.Parse(reader.GetValue(0).ToString());
                    obj.NombreProducto = reader.GetValue(1).ToString();
                    obj.IdTipoProducto = Int32.Parse(reader.GetValue(2).ToString());
                    obj.NombreTipo = reader.GetValue(3).ToString();
                    // Index 4 is the category name and index 5 its id, the reverse of the order
                    // used for the type columns at 2 and 3.
                    obj.NombreCategoria = reader.GetValue(4).ToString();
                    obj.IdCategoria = Int32.Parse(reader.GetValue(5).ToString());
                    obj.IdPerfilProducto = Int32.Parse(reader.GetValue(6).ToString());
                    obj.NombrePerfilProducto = reader.GetValue(7).ToString();

                    lProductos.Add(obj);
                }
            }

            // Empty when no active product has a full type, category and profile chain.
            return lProductos;
        }
    }
}
