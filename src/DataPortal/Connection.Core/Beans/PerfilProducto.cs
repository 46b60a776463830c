/*
 * Reads the active rows of MMT_PERFIL_PRODUCTO into a list of objects that hold an id and two
 * names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Perfil del producto
    /// </summary>
    [Table(Name = "MMT_PERFIL_PRODUCTO")]
    public class PerfilProducto
    {
        [Column(Name = "PK_PERFIL_PRODUCTO", DbType = "Int32", IsPrimaryKey = true)]
        public Int32 IdPerfilProducto { get; set; }

        [Column(Name = "NOMBRE_PERFIL_PRODUCTO", DbType = "string", IsPrimaryKey = false)]
        public String NombrePerfilProducto { get; set; }

        [Column(Name = "NOMBRE_PERFIL_PROD_ENG", DbType = "string", IsPrimaryKey = false)]
        public String NombrePerfilProductoEng { get; set; }

        /// <summary>
        /// Starts with id 0 and empty names; Obtener overwrites all three from each reader row.
        /// </summary>
        public PerfilProducto()
        {
            IdPerfilProducto = 0;
            NombrePerfilProducto = string.Empty;
            NombrePerfilProductoEng = string.Empty;
        }

        /// <summary>
        /// Returns one object per row whose estado_registro is 'A'. There is no ORDER BY, so list
        /// order is whatever the database returns, and no matching rows give an empty list, not
        /// null.
        /// </summary>
        public static List<PerfilProducto> Obtener()
        {
            List<PerfilProducto> perfiles = new List<PerfilProducto>();

            StringBuilder lstrBuilder = new StringBuilder();

            lstrBuilder.Append(" Select");
            lstrBuilder.Append(" pk_perfil_producto");
            lstrBuilder.Append(" ,nombre_perfil_producto");
            lstrBuilder.Append(" ,nombre_perfil_prod_eng");
            lstrBuilder.Append(" From mmt_perfil_producto");
            lstrBuilder.Append(" Where estado_registro = 'A'");

            using (System.Data.IDataReader lobjReader = DBCommand.SqlCommand(lstrBuilder.ToString()).ExecuteReader())
            {
                while (lobjReader.Read())
                {
                    PerfilProducto perfil = new PerfilProducto();
                    // Int32.Parse over ToString() throws FormatException if the key comes back as
                    // DBNull, because ToString turns DBNull into an empty string.
                    perfil.IdPerfilProducto = Int32.Parse(lobjReader.GetValue(0).ToString());
                    perfil.NombrePerfilProducto = lobjReader.GetValue(1).ToString();
                    perfil.NombrePerfilProductoEng = lobjReader.GetValue(2).ToString();

                    perfiles.Add(perfil);
                }
            }

            return perfiles;
        }

    }
}
