using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Tipo de Productos. Se usa para el mapeo
    /// (Mapping) de acuerdo a la tabla MMT_TIPO_PRODUCTO de la base de datos P41MARKETING
    /// </summary>
    [Table(Name = "MMT_TIPO_PRODUCTO")]
    public class MmtTipoProducto
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_TIPO_PRODUCTO", IsDbGenerated = false, DbType = "Int32")]
        public int IdTipoProducto
        {
            get;
            set;
        }

        /// <summary>
        /// Nombre del Tipo de Producto
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public string NombreTipoProducto
        {
            get;
            set;
        }

        /// <summary>
        /// Usuario que ingreso el Registro
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa
        {
            get;
            set;
        }

        /// <summary>
        /// Usuario que Modifica el Registro
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica
        {
            get;
            set;
        }

        /// <summary>
        /// Fk Categoria de Producto
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_CATEGORIA_PRODUCTO", IsDbGenerated = false, DbType = "Int32", UpdateCheck = UpdateCheck.Never)]
        public int IdCategoriaProducto
        {
            get;
            set;
        }

        /// <summary>
        ///  Fecha de Modificacion
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica
        {
            get;
            set;
        }

        /// <summary>
        /// Inicializa los variables a ser utilizados.
        /// </summary>
        private void Inicializa()
        {
            IdTipoProducto = 0;
            NombreTipoProducto = string.Empty;            
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            IdCategoriaProducto = 0;
            FechaModifica = DateTime.MinValue;            
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtTipoProducto()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar Tipo de Productos.
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement(true);
        }

        /// <summary>
        /// Metodo para actualizar Tipos de Productos
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Metodo para borrar un Tipo de Producto
        /// </summary>
        public void Borrar(string pUsuario)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Update MMT_TIPO_PRODUCTO");
            query.Append(" set");
            query.Append(" estado_registro = 'B'");
            query.Append(",usuario_anulacion = :usuario");
            query.Append(" ,fecha_anulacion = Sysdate");
            query.Append(" where PK_TIPO_PRODUCTO = :idTipoProducto ");
            DBCommand.SqlCommand(query.ToString())
                     .AddParameter(":usuario", System.Data.DbType.String, pUsuario)
                     .AddParameter(":idTipoProducto", System.Data.DbType.Int32, IdTipoProducto)
                     .ExecuteNonQuery();
        }

        /// <summary>
        /// Método para verificar si el Tipo de Producto ya existe.
        /// </summary>
        /// <returns>True: Si existe, False: No existe</returns>
        public bool Existe()
        {
            StringBuilder query = new StringBuilder();
            query.Append(" select pk_tipo_producto ");
            query.Append(" From  MMT_TIPO_PRODUCTO");
            query.Append(" where nombre = :nombreTipoProducto ");

            Object returnValue = DBCommand.SqlCommand(query.ToString())
                                          .AddParameter(":nombreTipoProducto", System.Data.DbType.String, NombreTipoProducto)
                                          .ExecuteScalar();

            if (returnValue == null)
            {
                return false;
            }

            IdTipoProducto = int.Parse(returnValue.ToString());
            return true;
        }

        /// <summary>
        /// Obtiene un listado de los Tipos de Productos
        /// </summary>
        /// <returns>Listado de tipo de MmtTipoProducto</returns>
        public static List<MmtTipoProducto> Obtener(int pIdCategoria)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Select pk_tipo_producto,");
            query.Append(" nombre");
            query.Append(" From mmt_tipo_producto");
            query.Append(" Where estado_registro = 'A'");
            query.Append(" And fk_categoria_producto = " + pIdCategoria);
            query.Append(" Order by Nombre");

            return new MmtTipoProducto().Get<MmtTipoProducto>(query.ToString());
        }

        /// <summary>
        /// Obtiene un listado de los Tipos de Productos
        /// </summary>
        /// <returns>Listado de tipo de MmtTipoProducto</returns>
        public static List<MmtTipoProducto> Obtener()
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Select tp.pk_tipo_producto,");
            query.Append(" tp.nombre ,");
            query.Append(" cp.nombre CategoriaProducto");
            query.Append(" From mmt_tipo_producto tp, mmt_categoria_producto cp");
            query.Append(" Where tp.fk_categoria_producto = cp.pk_categoria_producto");
            query.Append(" and tp.estado_registro = 'A'");
            query.Append(" Order by cp.Nombre desc");

            return new MmtTipoProducto().Get<MmtTipoProducto>(query.ToString());
        }
    }
}
