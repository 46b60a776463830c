/*
 * Maps the link between buyers and commercial activities, whose key is the pair of activity and
 * buyer. Rows are inserted one at a time through SQLBuild but removed together: Borrar deletes
 * every activity of the buyer in IdComprador. Obtener reads back the activity and buyer keys for
 * one buyer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;
using System.Data.Common;

namespace Connecting.Core
{
    /// <summary>
    ///     Descripci󠀨n:
    ///         Table Name: mmt_comprador_actividad
    ///     Fecha de la Clase:
    ///         25/03/2013 9:44:38
    /// </summary>
    [Table(Name = "MMT_COMPRADOR_ACTIVIDAD")]
    public class MmtCompradorActividad
    {
        #region "Propiedades"

        /// <summary>
        ///     Propiedades para la tabla mmt_comprador_actividad
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_ACTIVIDAD_COMERCIAL", IsDbGenerated = false, DbType = "int")]
        public int IdActividadComercial { get; set; }

        /// <summary>
        /// Second half of the composite key; both this column and the activity column are marked
        /// IsPrimaryKey.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        #endregion

        #region "Inicializar"

        private void Inicializa()
        {
            IdActividadComercial = 0;
            IdComprador = 0;
            UsuarioIngresa = String.Empty;
        }

        #endregion 

        public MmtCompradorActividad()
        {
            Inicializa();
        }

        #region "Metodos Insert, Update, Delete"

        public void Insertar()
        {
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this, false);
        }

        /// <summary>
        /// Hard delete filtered only by buyer. With activities 1, 2 and 3 stored for buyer 7,
        /// calling Borrar on any one of those objects removes all three rows, because
        /// IdActividadComercial plays no part.
        /// </summary>
        public void Borrar()
        {
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" delete from MMT_COMPRADOR_ACTIVIDAD");
            lSQLQuery.Append(" where pk_comprador = :idComprador ");
            DBCommand.SqlCommand(lSQLQuery.ToString()).AddParameter(":idComprador", DbType.Int32, IdComprador).ExecuteNonQuery();
        }


        #endregion

        public static List<MmtCompradorActividad> Obtener(int pIdComprador)
        {
            List<MmtCompradorActividad> lCompradorActCol = new List<MmtCompradorActividad>();
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Select");
            lSQLQuery.Append(" ca.pk_actividad_comercial");
            lSQLQuery.Append(" ,ca.pk_comprador");
            lSQLQuery.Append(" From MMT_COMPRADOR_ACTIVIDAD ca");
            lSQLQuery.Append(@" Where ca.pk_comprador = " + pIdComprador);
            // UsuarioIngresa is not selected, so the returned objects keep the empty string from
            // Inicializa. An unknown buyer gives an empty list.
            using (IDataReader reader = DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtCompradorActividad lCompradorActividad = new MmtCompradorActividad();
                    lCompradorActividad.IdActividadComercial = Int32.Parse(reader.GetValue(0).ToString());
                    lCompradorActividad.IdComprador = Int32.Parse(reader.GetValue(1).ToString());
                    lCompradorActCol.Add(lCompradorActividad);
                }
            }
            return lCompradorActCol;
        }


    }
}
