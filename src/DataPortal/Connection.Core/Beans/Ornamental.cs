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

        
        public Boolean Seleccionado { get; set; }

        public String NombreProducto { get; set; }

        public String NombreTipoProducto { get; set; }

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

        public static List<Ornamental> Obtener(int pIdSocio, int pTipoProducto)
        {
            List<Ornamental> ornamentales = new List<Ornamental>();
            Ornamental ornamental = new Ornamental();

            StringBuilder lintBuilder = new StringBuilder();

            lintBuilder.Append(" select pk_detalle_ornamental,");
            lintBuilder.Append(" nombre_producto,");
            lintBuilder.Append(" estacionalidad,");
            lintBuilder.Append(" capacidad_mes");
            lintBuilder.Append(" From mmt_ornamental");
            lintBuilder.Append(" where estado_registro = 'A'");
            lintBuilder.Append(" and fk_socio = :IdSocio");
            lintBuilder.Append(" and fk_producto in (select pk_producto from mmt_producto where fk_tipo_producto = :TipoProducto)");

            using (IDataReader lobjDataReader = DBCommand.SqlCommand(lintBuilder.ToString()).AddParameter(":IdSocio", System.Data.DbType.Int32, pIdSocio).AddParameter(":TipoProducto", System.Data.DbType.Int32, pTipoProducto).ExecuteReader())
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

        public static List<Ornamental> Obtener(int pIdSocio, bool pIncluirTodos)
        {
            List<Ornamental> ornamentales = new List<Ornamental>();
            Ornamental ornamental = new Ornamental();

            StringBuilder lintBuilder = new StringBuilder();

            lintBuilder.Append(" select m.pk_ornamental,");
            lintBuilder.Append(" p.pk_producto,");
            lintBuilder.Append(" p.nombre nombre_producto,");
            lintBuilder.Append(" m.estacionalidad,");
            lintBuilder.Append(" m.capacidad_mes,");
            lintBuilder.Append(" 1 seleccionado,");
            lintBuilder.Append(" tp.nombre");
            lintBuilder.Append(" From mmt_ornamental m, mmt_producto p, mmt_tipo_producto tp");
            lintBuilder.Append(" Where m.estado_registro = 'A'");
            lintBuilder.Append(" And m.fk_perfil = :IdPerfil");
            lintBuilder.Append(" And p.pk_producto = m.fk_producto");
            lintBuilder.Append(" And p.estado_registro = 'A'");
            lintBuilder.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");

            if (pIncluirTodos)
            {
                lintBuilder.Append(" union");
                lintBuilder.Append(" select 0 pk_ornamental,");
                lintBuilder.Append(" p.pk_producto,");
                lintBuilder.Append(" p.nombre nombre_producto,");
                lintBuilder.Append(" '' estacionalidad,");
                lintBuilder.Append(" '' capacidad_mes,");
                lintBuilder.Append(" 0 seleccionado,");
                lintBuilder.Append(" tp.nombre");
                lintBuilder.Append(" From mmt_producto p, mmt_tipo_producto tp, mmt_categoria_producto c");
                lintBuilder.Append(" Where p.estado_registro = 'A'");
                lintBuilder.Append(" And p.fk_tipo_producto = tp.pk_tipo_producto");
                lintBuilder.Append(" And tp.fk_categoria_producto = c.pk_categoria_producto");
                lintBuilder.Append(" And c.fk_perfil_producto = 3");
                lintBuilder.Append(" And not exists ( select 1");
                lintBuilder.Append(" from  mmt_ornamental m");
                lintBuilder.Append(" where m.fk_producto =  p.pk_producto");
                lintBuilder.Append(" and m.fk_perfil = :IdPerfil");
                lintBuilder.Append(" and m.estado_registro = 'A'");
                lintBuilder.Append(" )");
            }
            lintBuilder.Append(" Order by 7, 3");

            using (IDataReader lobjDataReader = DBCommand.SqlCommand(lintBuilder.ToString()).AddParameter(":IdPerfil", System.Data.DbType.Int32, pIdSocio).ExecuteReader())
            {
                while (lobjDataReader.Read())
                {
                    ornamental = new Ornamental();

                    ornamental.IdOrnamental = Int32.Parse(lobjDataReader.GetValue(0).ToString());
                    ornamental.IdProducto = Int32.Parse(lobjDataReader.GetValue(1).ToString());
                    ornamental.NombreProducto = lobjDataReader.GetValue(2).ToString();
                    ornamental.Estacionalidad = lobjDataReader.GetValue(3).ToString();
                    ornamental.CapacidadPorMes = lobjDataReader.GetValue(4).ToString();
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
