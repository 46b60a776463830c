/*
 * Finds manufacturing matches between buyers and partners who have active records for the same
 * active product, and returns one MatchManufactura per result row. GetMatchCompradores starts from
 * a buyer id and lists partners, while GetMatchSocios starts from a partner id and lists buyers.
 * Both queries require compatible memberships through mmt_membresia_match and can also require the
 * partner to target the buyer's country. Both count the buyer's active certifications and how many
 * of them the partner also holds, then map the eight columns by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using SIE.DataAccess;

namespace Connecting.Core
{
    /// <summary>
    /// Contiene los Atributos de Match de tipo Manufactura.
    /// </summary>
    public class MatchManufactura : Match
    {
        /// <summary>
        /// Atributo de Cantidad.
        /// </summary>
        public String Cantidad { get; set; }
        /// <summary>
        /// Atributo FrecuenciaDespacho.
        /// </summary>
        public String FrecuenciaDespacho { get; set; }

        /// <summary>
        /// Esta operación obtiene el proceso de Match de un comprador por medio de su identificador.
        /// </summary>
        /// <param name="pIdPerfil">Identificador del comprador.</param>
        /// <param name="matchPorPais">Parametro de tipo booleano para verificar si coincide con el país de busqueda.</param>
        /// <returns>Retorna el Match por medio del identificador de un socio.</returns>
        public static IEnumerable<MatchManufactura> GetMatchCompradores(int pIdPerfil, bool matchPorPais)
        {
            List<MatchManufactura> lstMatch = new List<MatchManufactura>();
            MatchManufactura match = new MatchManufactura();

            // Each fragment starts or ends with spaces so that tokens stay separated once the
            // pieces are joined into one statement.
            StringBuilder strSQL = new StringBuilder();

            strSQL.Append(" SELECT p.pk_producto, ");
            strSQL.Append("        p.nombre Producto, ");
            strSQL.Append("        socio.nombre_comercial Socio, ");
            strSQL.Append("        socio.cantidad, ");
            strSQL.Append("        socio.frecuencia_despacho, ");
            strSQL.Append("        socio.pk_socio, ");
            //Certificaciones del comprador
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_comprador_certificacion cc ");
            // The integer id is written straight into the SQL text, so pIdPerfil 15 gives
            // "cc.fk_comprador = 15". This count does not depend on the partner, so it is the same
            // for every row.
            strSQL.Append(string.Format("          WHERE cc.fk_comprador = {0} AND cc.estado_registro = 'A') ", pIdPerfil));
            strSQL.Append("           AS CertificacionesComprador, ");
            //Cantidad de Certificaciones del comprador cumplidas por el socio
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_comprador_certificacion cc, mmt_socio_certificacion sc ");
            // This subquery is tied to socio.pk_socio, so it counts per partner. For example, a
            // buyer requiring 3 certifications where the partner holds 2 of them gives
            // CertificacionesComprador 3 and CertificacionesCumplidas 2.
            strSQL.Append(string.Format("          WHERE     cc.fk_comprador = {0}", pIdPerfil));
            strSQL.Append("                AND cc.estado_registro = 'A' ");
            strSQL.Append("                AND cc.fk_certificacion = sc.fk_certificacion ");
            strSQL.Append("                AND sc.estado_registro = 'A' ");
            strSQL.Append("                AND sc.fk_socio = socio.pk_socio) ");
            strSQL.Append("           CertificacionesCumplidas ");

            // The tables are joined with commas and the join conditions sit in the WHERE clause.
            // The outer m holds the buyer's manufacturing rows; the derived table reuses the alias
            // m in its own scope.
            strSQL.Append("   FROM mmt_comprador c, ");
            strSQL.Append("        mmt_manufactura m, ");
            strSQL.Append("        mmt_producto p, mmt_membresia_match mem,");
            // The derived table socio holds active partners with active manufacturing rows, named
            // through mmt_socio_crm by nit. A partner with several such rows yields several
            // candidate rows.
            strSQL.Append("        (SELECT s.pk_socio, ");
            strSQL.Append("                m.fk_producto, ");
            strSQL.Append("                m.cantidad, ");
            strSQL.Append("                m.frecuencia_despacho, ");
            strSQL.Append("                crm.nombre_comercial,");
            strSQL.Append("                s.fk_membresia");
            strSQL.Append("           FROM mmt_socio s, mmt_manufactura m, mmt_socio_crm crm ");
            strSQL.Append("          WHERE s.estado = 'A'");
            strSQL.Append("          AND s.PK_SOCIO = m.fk_perfil");
            strSQL.Append("          AND m.estado_registro = 'A' AND s.nit = crm.nit) socio ");
            // Keeps only the given active buyer's active manufacturing rows for active products,
            // then pairs each with partner rows for the same product.
            strSQL.Append(string.Format("  WHERE c.pk_comprador = {0} ", pIdPerfil));
            strSQL.Append("        AND c.estado = 'A' ");
            strSQL.Append("        AND c.pk_comprador = m.fk_perfil ");
            strSQL.Append("        AND m.estado_registro = 'A'");
            strSQL.Append("        AND m.fk_producto = p.pk_producto ");
            strSQL.Append("        ANd p.estado_registro = 'A'");
            strSQL.Append("        AND m.fk_producto = socio.fk_producto ");

            // When matchPorPais is true, the partner must list the buyer's country in
            // mmt_socio_mercado_contactar; when it is false, country plays no part.
            if (matchPorPais)
            {
                strSQL.Append("        AND EXISTS ");
                strSQL.Append("               (SELECT 1 ");
                strSQL.Append("                  FROM mmt_socio_mercado_contactar sm ");
                strSQL.Append("                 WHERE sm.pk_socio = socio.pk_socio AND sm.pk_pais = c.fk_pais) ");
            }

            // A row survives only if mmt_membresia_match has a pair linking the partner's
            // membership to the buyer's membership.
            strSQL.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            strSQL.Append(" And mem.id_membresia_comprador = c.fk_membresia");

            // The using block disposes the reader even if parsing throws. The list is fully built
            // before return, so it does not depend on the open reader.
            using (IDataReader DR = (DBCommand.SqlCommand(strSQL.ToString()).ExecuteReader()))
            {
                while (DR.Read())
                {
                    match = new MatchManufactura();
                    // Ordinals follow the SELECT order, so reordering the columns breaks this
                    // mapping. A DBNull becomes "" and int.Parse then throws FormatException; the
                    // COUNT columns always return a number.
                    match.IdProducto = int.Parse(DR.GetValue(0).ToString());
                    match.NombreProducto = DR.GetValue(1).ToString();
                    match.Empresa = DR.GetValue(2).ToString();
                    match.Cantidad = DR.GetValue(3).ToString();
                    match.FrecuenciaDespacho = DR.GetValue(4).ToString();
                    // Here IdPerfil holds the partner id, the other side of the match from the
                    // pIdPerfil argument.
                    match.IdPerfil = int.Parse(DR.GetValue(5).ToString());
                    match.CantidadCertificaciones = int.Parse(DR.GetValue(6).ToString());
                    match.CantidadCertCoincidentes = int.Parse(DR.GetValue(7).ToString());
                    lstMatch.Add(match);
                }

                return lstMatch;
            }
        }

        /// <summary>
        /// Esta operación obtiene el proceso de Match de un socio por medio de su identificador.
        /// </summary>
        /// <param name="pIdPerfil">Identificador del socio.</param>
        /// <param name="matchPorPais">Parametro de tipo booleano para verificar si coincide con el país de busqueda.</param>
        /// <returns>Retorna el Match por medio del identificador de un comprador.</returns>
        public static IEnumerable<MatchManufactura> GetMatchSocios(int pIdPerfil, bool matchPorPais)
        {
            List<MatchManufactura> lstMatch = new List<MatchManufactura>();
            MatchManufactura match = new MatchManufactura();

            StringBuilder strSQL = new StringBuilder();

            strSQL.Append(" SELECT p.pk_producto, ");
            strSQL.Append("        p.nombre             Producto, ");
            strSQL.Append("        compr.nombre_empresa comprador, ");
            strSQL.Append("        compr.cantidad, ");
            strSQL.Append("        compr.frecuencia_despacho, ");
            strSQL.Append("        compr.pk_comprador, ");

            //Certificaciones del comprador
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_comprador_certificacion cc ");
            // This subquery is tied to compr.pk_comprador, so each buyer row carries that buyer's
            // own count of active certifications.
            strSQL.Append("          WHERE     cc.fk_comprador = compr.pk_comprador ");
            strSQL.Append("                AND cc.estado_registro = 'A') ");
            strSQL.Append("           AS CertificacionesComprador, ");
            //Cantidad de Certificaciones del comprador cumplidas por el socio
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_socio_certificacion sc, mmt_comprador_certificacion cc ");
            // Counts the given partner's active certifications that this buyer also requires with
            // an active record.
            strSQL.Append(string.Format("          WHERE     sc.fk_socio = {0}", pIdPerfil));
            strSQL.Append("                AND sc.estado_registro = 'A' ");
            strSQL.Append("                AND sc.fk_certificacion = cc.fk_certificacion ");
            strSQL.Append("                AND cc.fk_comprador = compr.pk_comprador ");
            strSQL.Append("                AND cc.estado_registro = 'A') ");
            strSQL.Append("           CertificacionesCumplidas ");

            strSQL.Append("   FROM mmt_socio       s, ");
            strSQL.Append("        mmt_manufactura m, ");
            strSQL.Append("        mmt_producto    p, mmt_membresia_match mem,");
            // The derived table compr holds active buyers with active manufacturing rows. The ||
            // operator prefixes the country description, so country "Peru" and name "Textiles"
            // give "Peru - Textiles".
            strSQL.Append("        (SELECT c.pk_comprador, ");
            strSQL.Append("                pa.descripcion || ' - ' || c.nombre_empresa nombre_empresa,");
            strSQL.Append("                m.fk_producto, ");
            strSQL.Append("                m.cantidad, ");
            strSQL.Append("                m.frecuencia_despacho, ");
            strSQL.Append("                c.fk_pais,");
            strSQL.Append("                c.fk_membresia");
            strSQL.Append("           FROM mmt_comprador c, mmt_manufactura m, mmt_pais pa");
            strSQL.Append("          WHERE c.estado = 'A'");
            strSQL.Append("          AND c.pk_comprador = m.fk_perfil ");
            strSQL.Append("          AND m.estado_registro = 'A' ");
            // This is an inner join, so a buyer whose fk_pais has no row in mmt_pais drops out of
            // the results.
            strSQL.Append("          And c.fk_pais = pa.pais");
            strSQL.Append("          ) compr ");
            // Keeps only the given active partner's active manufacturing rows for active products,
            // then pairs each with buyer rows for the same product.
            strSQL.Append(string.Format("  WHERE     s.pk_socio = {0}", pIdPerfil));
            strSQL.Append("        AND s.estado = 'A' ");
            strSQL.Append("        AND s.pk_socio = m.fk_perfil ");
            strSQL.Append("        AND m.estado_registro = 'A' ");
            strSQL.Append("        AND m.fk_producto = p.pk_producto ");
            strSQL.Append("        AND p.estado_registro = 'A' ");
            strSQL.Append("        AND m.fk_producto = compr.fk_producto ");

            // With matchPorPais true, the given partner must list the candidate buyer's country.
            // This is the same rule as in GetMatchCompradores, applied from the partner's side.
            if (matchPorPais)
            {
                strSQL.Append("        AND EXISTS ");
                strSQL.Append("               (SELECT 1 ");
                strSQL.Append("                  FROM mmt_socio_mercado_contactar sm ");
                strSQL.Append("                 WHERE sm.pk_socio = s.pk_socio AND sm.pk_pais = compr.fk_pais) ");
            }

            // The membership pair is checked in the same direction as before: buyer membership
            // against id_membresia_comprador and partner membership against id_membresia_socio.
            strSQL.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            strSQL.Append(" And mem.id_membresia_socio = s.fk_membresia");

            using (IDataReader DR = (DBCommand.SqlCommand(strSQL.ToString()).ExecuteReader()))
            {
                while (DR.Read())
                {
                    match = new MatchManufactura();
                    match.IdProducto = int.Parse(DR.GetValue(0).ToString());
                    match.NombreProducto = DR.GetValue(1).ToString();
                    // Empresa holds the country-prefixed buyer name built in compr.
                    match.Empresa = DR.GetValue(2).ToString();
                    match.Cantidad = DR.GetValue(3).ToString();
                    match.FrecuenciaDespacho = DR.GetValue(4).ToString();
                    // Here IdPerfil holds the buyer id. Callers therefore read it as the
                    // counterpart of whichever method they called.
                    match.IdPerfil = int.Parse(DR.GetValue(5).ToString());
                    match.CantidadCertificaciones = int.Parse(DR.GetValue(6).ToString());
                    match.CantidadCertCoincidentes = int.Parse(DR.GetValue(7).ToString());
                    lstMatch.Add(match);
                }

                return lstMatch;
            }
        }
    }
}
