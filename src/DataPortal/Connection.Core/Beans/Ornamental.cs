/*
 * Maps MMT_ORNAMENTAL rows to objects and reads them back in two ways. Insertar, Actualizar and
 * Borrar pass the whole instance to SQLBuild. The two Obtener overloads differ by their second
 * argument. An int product type selects stored rows by partner and type and reads four columns. A
 * bool chooses whether to add, beside the stored rows, every unregistered product whose category
 * profile is 3. Seleccionado, NombreProducto and NombreTipoProducto have no Column attribute and
 * are set only by these reads.
 */
using System;
using System.Data.Linq.Mapping;
using SIE.Tools;
using System.Collections.Generic;
using SIE.DataAccess;
using System.Data;
using System.Text;

namespace Connecting.Core
{
    [Table(Name="MMT_ORNAMENTAL")]
    public class Ornamental
    {
        [Column(Name="PK_ORNAMENTAL",DbType="int", IsPrimaryKey=true)]
        public Int32 IdOrnamental { get; set; }

        [Column(Name="FK_PRODUCTO",DbType="int", IsPrimaryKey=false)]
        public Int32 IdProducto { get; set; }

        /// <summary>
        /// IdPerfil and UsuarioIngresa are the two columns here marked UpdateCheck.Never, the LINQ
        /// to SQL flag that leaves a column out of update conflict checks.
        /// </summary>
        [Column(Name="FK_PERFIL",DbType="int", IsPrimaryKey=false, UpdateCheck = UpdateCheck.Never)]
        public Int32 IdPerfil { get; set; }

        [Column(Name = "ESTACIONALIDAD", DbType = "string", IsPrimaryKey = false)]
        public String Estacionalidad{ get; set; }

        [Column(Name = "CAPACIDAD_MES", DbType = "string", IsPrimaryKey = false)]
        public String CapacidadPorMes { get; set; }

        [Column(Name="USUARIO_INGRESA",DbType="string", IsPrimaryKey=false, UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(Name="USUARIO_MODIFICA",DbType="string", IsPrimaryKey=false)]
        public String UsuarioModifica { get; set; }

        [Column(Name="FECHA_MODIFICA",DbType="datetime", IsPrimaryKey=false)]
        public DateTime FechaModifica { get; set; }

        
        /// <summary>
        /// True for rows read from MMT_ORNAMENTAL by the bool overload, and false for the candidate
        /// products it adds; the constructor starts it at false.
        /// </summary>
        public Boolean Seleccionado { get; set; }

        public String NombreProducto { get; set; }

        public String NombreTipoProducto { get; set; }

        /// <summary>
        /// Sets the ids to 0 and the text fields to empty strings; FechaModifica and
        /// NombreTipoProducto keep their type defaults.
        /// </summary>
        private void Inicializa()
        {
            IdOrnamental = 0;
            IdProducto = 0;
            IdPerfil = 0;
            Estacionalidad = string.Empty;
            CapacidadPorMes = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            NombreProducto = string.Empty;
            Seleccionado = false;
        }


        public Ornamental()
        {
            Inicializa();
        }

        /// <summary>
        /// Each write method hands this instance to SQLBuild and keeps no state, so the current
        /// property values are what it uses.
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
        /// This overload is chosen when the second argument is an int. pIdSocio is bound as
        /// :IdSocio and also copied into IdPerfil. Only the id, product name, estacionalidad and
        /// capacidad_mes are read, so IdProducto stays 0, NombreTipoProducto stays null and
        /// Seleccionado stays false.
        /// </summary>
        public static List<Ornamental> Obtener(int pIdSocio, int pTipoProducto)
        {
            List<Ornamental> ornamentales = new List<Ornamental>();
            Ornamental ornamental = new Ornamental();

            StringBuilder lstrBuilder = new StringBuilder();

            lstrBuilder.Append(" select pk_detalle_ornamental,");
            lstrBuilder.Append(" nombre_producto,");
            lstrBuilder.Append(" estacionalidad,");
            lstrBuilder.Append(" capacidad_mes");
            lstrBuilder.Append(" From mmt_ornamental");
            lstrBuilder.Append(" where estado_registro = 'A'");
            lstrBuilder.Append(" and fk_socio = :IdSocio");
            // The subquery keeps only products whose fk_tipo_producto equals pTipoProducto. No
            // ORDER BY is given, so row order is whatever the database returns.
            lstrBuilder.Append(" and fk_producto in (select pk_producto from mmt_producto where fk_tipo_producto = :TipoProducto)");

            using (IDataReader lobjDataReader = DBCommand.SqlCommand(lstrBuilder.ToString()).AddParameter(":IdSocio", System.Data.DbType.Int32, pIdSocio).AddParameter(":TipoProducto", System.Data.DbType.Int32, pTipoProducto).ExecuteReader())
            {
                while (lobjDataReader.Read())
                {
                    ornamental = new Ornamental();

                    ornamental.IdOrnamental = Int32.Parse(lobjDataReader.GetValue(0).ToString());
                    ornamental.NombreProducto = lobjDataReader.GetValue(1).ToString();
                    ornamental.Estacionalidad = lobjDataReader.GetValue(2).ToString();
                    ornamental.CapacidadPorMes = lobjDataReader.GetValue(3).ToString();
                    ornamental.IdPerfil = pIdSocio;

                    ornamentales.Add(ornamental);
                }
            }
            return ornamentales;
        }

        /// <summary>
        /// This overload is chosen when the second argument is a bool. Stored active rows for the
        /// profile come back with seleccionado 1. With pIncluirTodos true, each active product of
        /// category profile 3 with no active row for this profile is also added, with id 0, empty
        /// texts and seleccionado 0.
        /// </summary>
        public static List<Ornamental> Obtener(int pIdSocio, bool pIncluirTodos)
        {
            List<Ornamental> ornamentales = new List<Ornamental>();
            Ornamental ornamental = new Ornamental();

            StringBuilder lstrBuilder = new StringBuilder();

            lstrBuilder.Append(" select m.pk_ornamental,");
            lstrBuilder.Append(" p.pk_producto,");
            lstrBuilder.Append(" p.nombre nombre_producto,");
            lstrBuilder.Append(" m.estacionalidad,");
            lstrBuilder.Append(" m.capacidad_mes,");
            lstrBuilder.Append(" 1 seleccionado,");
            lstrBuilder.Append(" tp.nombre");
            lstrBuilder.Append(" From mmt_ornamental m, mmt_producto p, mmt_tipo_producto tp");
            lstrBuilder.Append(" Where m.estado_registro = 'A'");
            lstrBuilder.Append(" And m.fk_perfil = :IdPerfil");
            lstrBuilder.Append(" And p.pk_producto = m.fk_producto");
            lstrBuilder.Append(" And p.estado_registro = 'A'");
            lstrBuilder.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");

            if (pIncluirTodos)
            {
                lstrBuilder.Append(" union");
                // The UNION branch keeps the seven-column shape and order of the first select, so
                // the reader indices fit rows from both.
                lstrBuilder.Append(" select 0 pk_ornamental,");
                lstrBuilder.Append(" p.pk_producto,");
                lstrBuilder.Append(" p.nombre nombre_producto,");
                lstrBuilder.Append(" '' estacionalidad,");
                lstrBuilder.Append(" '' capacidad_mes,");
                lstrBuilder.Append(" 0 seleccionado,");
                lstrBuilder.Append(" tp.nombre");
                lstrBuilder.Append(" From mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c");
                lstrBuilder.Append(" Where p.estado_registro = 'A'");
                lstrBuilder.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
                lstrBuilder.Append(" And tp.fk_categoria_producto = c.pk_categoria_producto");
                lstrBuilder.Append(" And c.fk_perfil_producto = 3");
                // NOT EXISTS stops a product from appearing in both branches: once it has an
                // active row for the profile, only that stored row, with seleccionado 1, is
                // returned.
                lstrBuilder.Append(" And not exists ( select 1");
                lstrBuilder.Append(" from  mmt_ornamental m");
                lstrBuilder.Append(" where m.fk_producto =  p.pk_producto");
                lstrBuilder.Append(" and m.fk_perfil = :IdPerfil");
                lstrBuilder.Append(" and m.estado_registro = 'A'");
                lstrBuilder.Append(" )");
            }
            // Sorts first by column 7, the product type name, then by column 3, the product name,
            // across both branches.
            lstrBuilder.Append(" Order by 7, 3");

            using (IDataReader lobjDataReader = DBCommand.SqlCommand(lstrBuilder.ToString()).AddParameter(":IdPerfil", System.Data.DbType.Int32, pIdSocio).ExecuteReader())
            {
                while (lobjDataReader.Read())
                {
                    ornamental = new Ornamental();

                    ornamental.IdOrnamental = Int32.Parse(lobjDataReader.GetValue(0).ToString());
                    ornamental.IdProducto = Int32.Parse(lobjDataReader.GetValue(1).ToString());
                    ornamental.NombreProducto = lobjDataReader.GetValue(2).ToString();
                    ornamental.Estacionalidad = lobjDataReader.GetValue(3).ToString();
                    ornamental.CapacidadPorMes = lobjDataReader.GetValue(4).ToString();
                    // The literal in column 5 decides the flag: the text "1" gives true and
                    // anything else gives false. For example, a stored row reads "1" and becomes
                    // true, while a candidate row reads "0" and becomes false.
                    ornamental.Seleccionado = (lobjDataReader.GetValue(5).ToString().Equals("1"));
                    ornamental.NombreTipoProducto = lobjDataReader.GetValue(6).ToString();
                    ornamental.IdPerfil = pIdSocio;

                    ornamentales.Add(ornamental);
                }
            }
            return ornamentales;
        }
    }
}
