using System;
using System.Linq;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
   public class MmtGlobal
   {
       /// <summary>
       /// Obtener valor de un parametro dentro de la Url
       /// </summary>
       /// <param name="queryString">URL a examinar</param>
       /// <param name="nombreParametro">Parametro a obtener el valor</param>
       /// <returns>valor del parametro</returns>
       public static string ObtenerParametroDesdeUrl(string queryString, string nombreParametro)
       {
           if (string.IsNullOrEmpty(queryString)) { return string.Empty; }

           char[] simbolo01 = { '&' };
           char[] simbolo02 = { '=' };
           var valor = queryString.Split(simbolo01).
               Where(resultado => resultado.
               Split(simbolo02)[0].Equals(nombreParametro, StringComparison.OrdinalIgnoreCase));

           if (valor.Any())
           {
               return valor.ToList()[0].Split(simbolo02)[1].Replace("%3d", "=").Replace("%2f", "/");
           }

           return string.Empty;
       }
       /// <summary>
       /// Obtiene la informacion de una consulta
       /// </summary>
       /// <param name="query">Consulta</param>
       /// <returns>Datatable</returns>
       public static DataTable GetQuery(string query)
       {
           return DBCommand.SqlCommand(query).AsDataTable();
       }
       /// <summary>
       /// Realizar operacion update, insert, delete
       /// </summary>
       /// <param name="query">Consulta</param>
       public static void ExeccuteQuery(string query)
       {
           DBCommand.SqlCommand(query).ExecuteNonQuery();
       }



   }

}
