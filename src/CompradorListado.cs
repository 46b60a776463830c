/*
 * Reads buyer ids and company names from mmt_comprador into a light id/name type. It can return
 * one page of a name-ordered, optionally filtered list, or a single buyer by id, and each query
 * uses bound parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIE.DataAccess;

namespace Connecting.Core
{
    public class CompradorListado
    {
        public Int32 Id { get; set; }

        public string Nombre { get; set; }

        /// <summary>
        /// Obtiene un listado de compradores existentes para paginación
        /// </summary>
        public static IEnumerable<CompradorListado> Get(int startIndex, int endIndex, string filtro)
        {
            List<CompradorListado> lComprador = new List<CompradorListado>();
            StringBuilder sObjComprador = new StringBuilder();
            sObjComprador.Append(" Select c.pk_comprador, c.Nombre_empresa ");
            sObjComprador.Append(" From (");
            // ROW_NUMBER numbers the rows that pass the state and name filters from 1 in
            // company-name order, and the outer query keeps StartIndex to EndIndex inclusive;
            // startIndex 11 and endIndex 20 give the eleventh to twentieth match.
            sObjComprador.Append("   select pk_comprador,nombre_empresa, ROW_NUMBER() over (Order by nombre_empresa) as RowIndex");
            sObjComprador.Append("   from mmt_comprador");
            // Rows with state 'N' are left out, and so are rows whose state is NULL, because a
            // comparison with NULL is not true.
            sObjComprador.Append("   Where estado <> 'N'");
            if (!string.IsNullOrEmpty(filtro))
            {
                // This condition and the :Filtro parameter below are added under the same test and
                // must stay paired; a null or empty filter adds neither.
                sObjComprador.Append(" And upper(nombre_empresa) like :Filtro");
            }
            sObjComprador.Append(" ) c");
            sObjComprador.Append(" where  c.RowIndex between :StartIndex and :EndIndex");
            var comando = DBCommand.SqlCommand(sObjComprador.ToString())
                            .AddParameter(":StartIndex", System.Data.DbType.Int32, startIndex)
                            .AddParameter(":EndIndex", System.Data.DbType.Int32, endIndex);
            if (!string.IsNullOrEmpty(filtro))
            {
                // Both sides are upper-cased and the text is wrapped in %, which gives a
                // case-insensitive substring match: the filter "caf" binds "%CAF%". A % or _ typed
                // in the filter acts as a wildcard.
                comando = comando.AddParameter(":Filtro", System.Data.DbType.String, "%" + filtro.ToUpper() + "%");
            }
            using (System.Data.IDataReader dr = comando.ExecuteReader())
            {
                while (dr.Read())
                {
                    CompradorListado compradorList = new CompradorListado() { Id = int.Parse(dr.GetValue(0).ToString()), Nombre = dr.GetValue(1).ToString() };
                    lComprador.Add(compradorList);
                }
            }
            return lComprador;
        }

        /// <summary>
        /// Obtiene el comprador con el identificador indicado
        /// </summary>
        public static IEnumerable<CompradorListado> Get(int id)
        {
            List<CompradorListado> lComprador = new List<CompradorListado>();
            StringBuilder sObjComprador = new StringBuilder();
            sObjComprador.Append(" Select  pk_comprador,  nombre_empresa ");
            sObjComprador.Append(" FROM mmt_comprador  ");
            sObjComprador.Append(" where pk_comprador = :IdComprador ");
            using (System.Data.IDataReader dr = DBCommand.SqlCommand(sObjComprador.ToString())
                            .AddParameter(":IdComprador", System.Data.DbType.Int32, id)
                            .ExecuteReader())
            {
                // Only the first row is read, so the result holds one buyer or none; unlike the
                // paged query, state is not checked.
                if (dr.Read())
                {
                    CompradorListado compradorList = new CompradorListado() { Id = int.Parse(dr.GetValue(0).ToString()), Nombre = dr.GetValue(1).ToString() };
                    lComprador.Add(compradorList);
                }
            }
            return lComprador;
        }
        
    }

}
