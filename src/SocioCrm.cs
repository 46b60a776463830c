/*
 * Reads partner records from MMT_SOCIO_CRM, which are keyed by NIT, for lookups and for paged,
 * filtered pick lists. SocioCrm can fill itself from its Nit, list partners whose sector text
 * matches agricultural or manufacturing patterns, or check whether a socio in mmt_socio is linked
 * by NIT to a CRM row in the coffee committee and the agricultural sector. SocioListado carries
 * only an id and a display label that puts the NIT in brackets before the commercial name. All
 * access is read-only, through DBCommand readers or scalars.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using SIE.DataAccess;

namespace Connecting.Core
{
    public class SocioCrm
    {
        public string Nit { get; set; }

        public string NombreComercial { get; set; }

        public string RazonSocial { get; set; }

        public string Correo { get; set; }

        public string CodigoSap { get; set; }

        public string Comision  { get; set; }

        public string Sector { get; set; }

        public string Telefono { get; set; }

        public string Direccion { get; set; }
        
        public SocioCrm()
        {
            Nit = string.Empty;
            NombreComercial = string.Empty;
            RazonSocial = string.Empty;
            Correo = string.Empty;
            CodigoSap = string.Empty;
            Comision = string.Empty;
            Sector = string.Empty;
            Telefono = string.Empty;
        }

        /// <summary>
        /// Nit must be set before the call, because it is the only lookup key. When no row matches,
        /// every property keeps its current value. When several rows match, the loop leaves the
        /// last row's values in place.
        /// </summary>
        public void Fill()
        {
            var sb = new StringBuilder();
            sb.Append(" Select ");
            sb.Append(" Nombre_comercial");
            sb.Append(" ,razon_social");
            sb.Append(" ,Correo");
            sb.Append(" ,Codigo_Sap");
            sb.Append(" ,Comision");
            sb.Append(" ,Sector");
            sb.Append(" ,Telefono");
            sb.Append(" ,Direccion");
            sb.Append(" From MMT_SOCIO_CRM");
            sb.Append(" Where nit = :nit");
            using (var r = DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":nit", DbType.String, Nit)
                .ExecuteReader())
            {
                while (r.Read())
                {
                    // Columns are read by position, so these indexes must follow the order of the
                    // SELECT list. ToString on a database NULL gives an empty string, because
                    // DBNull.ToString returns one.
                    NombreComercial = r.GetValue(0).ToString();
                    RazonSocial = r.GetValue(1).ToString();
                    Correo = r.GetValue(2).ToString();
                    CodigoSap = r.GetValue(3).ToString();
                    Comision = r.GetValue(4).ToString();
                    Sector = r.GetValue(5).ToString();
                    Telefono = r.GetValue(6).ToString();
                    Direccion = r.GetValue(7).ToString();
                }
            }
        }

        /// <summary>
        /// LIKE with % wildcards matches sector text anywhere in the value; for example 'AGRICOLA'
        /// matches '%AGR%COLA%'. Each returned object has only Nit and a label filled, so a row
        /// with Nit 900123 and name Finca yields "[900123] - Finca".
        /// </summary>
        public static IEnumerable<SocioCrm> Obtener()
        {
            var result = new List<SocioCrm>();
            var sb = new StringBuilder();
            sb.Append(" Select nit");
            sb.Append(" ,Nombre_comercial");
            sb.Append(" From MMT_SOCIO_CRM");
            sb.Append(" where Sector like '%AGR%COLA%'");
            sb.Append(" or sector like '%MANUFACTURA%'");
            
            using (var r = DBCommand.SqlCommand(sb.ToString()).ExecuteReader())
            {
                while (r.Read())
                {
                    var s = new SocioCrm();
                    s.Nit = r.GetValue(0).ToString();
                    s.NombreComercial = string.Format("[{0}] - {1}", s.Nit, r.GetValue(1));
                    result.Add(s);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Joins mmt_socio to mmt_socio_crm on nit and counts rows for the given socio whose
        /// committee matches 'CAF%S%' and whose sector matches 'AGR%COLA%'. The method returns true
        /// when that count is at least one. If the scalar comes back null, it returns false instead
        /// of parsing.
        /// </summary>
        public static bool EsSectorCafe(int pIdSocio)
        {
            var sb = new StringBuilder();
            sb.Append(" select count(1)");
            sb.Append(" from mmt_socio_crm c, mmt_socio s");
            sb.Append(" Where s.pk_socio = :id");
            sb.Append(" And s.nit  = c.nit");
            sb.Append(" And c.comite like 'CAF%S%'");
            sb.Append(" And c.Sector like 'AGR%COLA%'");
            var r = DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":id", DbType.Int32, pIdSocio)
                .ExecuteScalar();
            if (r == null)
            {
                return false;
            }
            return int.Parse(r.ToString()) > 0;
        }
    }

    /// <summary>
    /// Lightweight id-and-label pair for partner pick lists, read from MMT_SOCIO_CRM.
    /// </summary>
    public class SocioListado
    {
        public string Id { get; set; }

        public string Nombre { get; set; }

        /// <summary>
        /// Pages partners ordered by commercial name. ROW_NUMBER starts at 1 and the caller's
        /// indexes start at 0, so both bounds are shifted up by one; startIndex 0 and endIndex 9
        /// select RowIndex 1 through 10, which is ten rows, because BETWEEN includes both ends.
        /// Labels here have the form "[nit] name", with no dash.
        /// </summary>
        public static IEnumerable<SocioListado> Get(int startIndex, int endIndex, string filtro)
        {
            var result = new List<SocioListado>();
            var sb = new StringBuilder();
            sb.Append(" select s.nit, s.nombre");
            sb.Append(" from (");
            sb.Append("       Select nit, '[' || Nit || '] ' || nombre_comercial as Nombre, ROW_NUMBER() over (Order by Nombre_comercial) as RowIndex ");
            sb.Append("       From mmt_socio_crm  ");
            // The filter is upper-cased and matched anywhere in "NIT name". For example, "cafe"
            // becomes "CAFE" and matches any partner whose NIT or commercial name contains it.
            if (!string.IsNullOrEmpty(filtro))
            {
                sb.Append("       Where upper(Nit || ' ' || Nombre_comercial) like '%' || :filtro || '%' ");
            }
            sb.Append(" ) s");
            sb.Append(" where s.RowIndex between :StartIndex+1 and :EndIndex+1");
            var cmd = DBCommand.SqlCommand(sb.ToString());
            // The :filtro parameter is bound only when the WHERE clause above was added, which
            // keeps the bind variables in step with the SQL text.
            if (!string.IsNullOrEmpty(filtro))
            {
                cmd = cmd.AddParameter(":filtro", DbType.String, filtro.ToUpper());
            }
            using (var r = cmd
                .AddParameter(":StartIndex", DbType.Int32, startIndex)
                .AddParameter(":EndIndex", DbType.Int32, endIndex)
                .ExecuteReader())
            {
                while (r.Read())
                {
                    var l = new SocioListado
                    {
                        Id = r.GetValue(0).ToString(), 
                        Nombre = r.GetValue(1).ToString()
                    };
                    result.Add(l);
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up one NIT and returns a list with zero or one entry, because only the first row
        /// read is used. Its label uses the "[nit] - name" form.
        /// </summary>
        public static IEnumerable<SocioListado> Get(string id)
        {
            var result = new List<SocioListado>();
            var sb = new StringBuilder();
            sb.Append(" Select  nit,  nombre_comercial FROM mmt_socio_crm  where nit = :id ");
            using (var r = DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":id", DbType.String, id)
                .ExecuteReader())
            {
                if (r.Read())
                {
                    var l = new SocioListado
                    {
                        Id = r.GetValue(0).ToString(),
                        Nombre = string.Format("[{0}] - {1}", r.GetValue(0), r.GetValue(1))
                    };
                    result.Add(l);
                }
            }
            return result;
        }
    }
}
