// Part of the stand-in for the maker's SIE library: rewrites the Oracle SQL that PostgreSQL lacks
// (sysdate, sysdate + n, SEQ.nextval from Dual, the (+) outer-join marker), outside string literals.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SIE.DataAccess
{
    internal static class OracleSql
    {
        public static string ToPostgres(string sql)
        {
            var literales = new List<string>();
            sql = Regex.Replace(sql, "'(?:[^']|'')*'", m => { literales.Add(m.Value); return "'" + (literales.Count - 1) + "'"; });
            sql = Regex.Replace(sql, @"\bsysdate\s*\+\s*(-?\d+(?:\.\d+)?)", "(localtimestamp(0) + interval '1 day' * $1)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bsysdate\b", "localtimestamp(0)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\b(\w+)\.nextval\b", "nextval('$1')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\s+from\s+dual\b", "", RegexOptions.IgnoreCase);
            int marca;
            while ((marca = sql.IndexOf("(+)")) >= 0) sql = OuterJoin(sql, marca);
            return Regex.Replace(sql, @"'(\d+)'", m => literales[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>Turns the (+) joins of the query around position pos into LEFT JOINs.</summary>
        private static string OuterJoin(string sql, int pos)
        {
            int inicio = pos, nivel = 0;
            while (inicio > 0 && nivel >= 0) { inicio--; nivel += sql[inicio] == ')' ? 1 : sql[inicio] == '(' ? -1 : 0; }
            if (nivel < 0) inicio++;
            int fin = pos + 3; nivel = 0;
            while (fin < sql.Length && nivel >= 0) { nivel += sql[fin] == '(' ? 1 : sql[fin] == ')' ? -1 : 0; if (nivel >= 0) fin++; }

            int desde = Clave(sql, inicio, fin, "from"), donde = Clave(sql, inicio, fin, "where");
            int finDonde = new[] { Clave(sql, donde, fin, "order"), Clave(sql, donde, fin, "group"), fin }.Where(i => i >= 0).Min();
            var tablas = Partir(sql.Substring(desde + 4, donde - desde - 4));
            string filtro = sql.Substring(donde, finDonde - donde);

            var uniones = new List<KeyValuePair<string, List<string>>>();
            filtro = Regex.Replace(filtro, @"([\w.]+)\s*(\(\+\))?\s*=\s*([\w.]+)\s*(\(\+\))?", m =>
            {
                if (!m.Groups[2].Success && !m.Groups[4].Success) return m.Value;
                string opcional = (m.Groups[2].Success ? m.Groups[1] : m.Groups[3]).Value.Split('.')[0];
                var union = uniones.FirstOrDefault(u => u.Key == opcional);
                if (union.Key == null) uniones.Add(union = new KeyValuePair<string, List<string>>(opcional, new List<string>()));
                union.Value.Add(m.Groups[1].Value + " = " + m.Groups[3].Value);
                return "1 = 1";
            });
            string desdeNuevo = " ";
            foreach (var union in uniones)
            {
                string tabla = tablas.First(t => Regex.IsMatch(t, @"(^|\s)" + Regex.Escape(union.Key) + @"\s*$", RegexOptions.IgnoreCase));
                tablas.Remove(tabla);
                desdeNuevo += " LEFT JOIN " + tabla + " ON " + string.Join(" AND ", union.Value);
            }
            desdeNuevo = " " + string.Join(" CROSS JOIN ", tablas) + desdeNuevo + " ";
            return sql.Substring(0, desde + 4) + desdeNuevo + filtro + sql.Substring(finDonde);
        }

        /// <summary>Position of a keyword at the top level of sql[inicio, fin), or -1.</summary>
        private static int Clave(string sql, int inicio, int fin, string clave)
        {
            int nivel = 0;
            for (int i = inicio; i >= 0 && i < fin; i++)
            {
                nivel += sql[i] == '(' ? 1 : sql[i] == ')' ? -1 : 0;
                if (nivel == 0 && string.Compare(sql, i, clave, 0, clave.Length, true) == 0
                    && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_')
                    && (i + clave.Length >= sql.Length || !char.IsLetterOrDigit(sql[i + clave.Length]) && sql[i + clave.Length] != '_'))
                    return i;
            }
            return -1;
        }

        /// <summary>The items of a FROM list, split at its top-level commas.</summary>
        private static List<string> Partir(string lista)
        {
            var partes = new List<string>();
            int nivel = 0, desde = 0;
            for (int i = 0; i <= lista.Length; i++)
            {
                if (i == lista.Length || lista[i] == ',' && nivel == 0) { partes.Add(lista.Substring(desde, i - desde).Trim()); desde = i + 1; }
                else nivel += lista[i] == '(' ? 1 : lista[i] == ')' ? -1 : 0;
            }
            return partes;
        }
    }
}
