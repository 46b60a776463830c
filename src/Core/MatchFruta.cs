/*
 * Finds fruit-product matches between one buyer and active partners (socio), or between one
 * partner and active buyers, and returns one MatchFruta per matching pair of fruit records. Both
 * methods build a SQL statement that joins the given profile's active fruit rows to the other
 * side's active fruit rows on the same active product, keeps only membership pairs listed in
 * mmt_membresia_match, and can also filter by country. The statement binds the profile id as a
 * named parameter and also writes it into the certification subqueries as literal text. Rows are
 * read by column position, so the SELECT order and the ordinal reads must stay in step.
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
    /// Contiene los Atributos de Match de tipo Fruta.
    /// </summary>
    public class MatchFruta : Match
    {
        /// <summary>
        /// Atributo de Estacionalidad
        /// </summary>
        public String Estacionalidad { get; set; }
        /// <summary>
        /// Atributo de Fresco.
        /// </summary>
        public String Fresco { get; set; }
        /// <summary>
        /// Atributo de CorteFresco.
        /// </summary>
        public String CorteFresco { get; set; }
        /// <summary>
        /// Atributo de ListoComer.
        /// </summary>
        public String ListoComer { get; set; }
        /// <summary>
        /// Atributo de PreEmpacado.
        /// </summary>
        public String PreEmpacado { get; set; }
        /// <summary>
        /// Atributo de Empacado.
        /// </summary>
        public String Empacado { get; set; }
        /// <summary>
        /// Atributo de Congelados.
        /// </summary>
        public String Congelados { get; set; }
        /// <summary>
        /// Atributo de PreservadosEnlatados.
        /// </summary>
        public String PreservadosEnlatados { get; set; }
        /// <summary>
        /// Atributo de Organico.
        /// </summary>
        public String Organico { get; set; }

        /// <summary>
        /// Esta operación obtiene el proceso de Match de un comprador por medio de su identificador.
        /// </summary>
        /// <param name="pIdPerfil">Identificador del comprador.</param>
        /// <param name="matchPorPais">Parametro de tipo booleano para verificar si coincide con el país de busqueda.</param>
        /// <returns>Retorna el Match por medio del identificador de un socio.</returns>
        public static IEnumerable<MatchFruta> GetMatchCompradores(int pIdPerfil, bool matchPorPais)
        {
            // Stays empty when the query returns no rows, so callers get an empty sequence rather
            // than null.
            List<MatchFruta> lstMatch = new List<MatchFruta>();
            MatchFruta match = new MatchFruta();

            StringBuilder strSQL = new StringBuilder();

            strSQL.Append(" select ");
            strSQL.Append("  p.pk_producto, ");
            strSQL.Append("  p.nombre Producto,   ");
            strSQL.Append("  socio.nombre_comercial Socio,");
            strSQL.Append("  socio.estacionalidad,");
            strSQL.Append("  socio.fresco, ");
            strSQL.Append("  socio.corte_fresco, ");
            strSQL.Append("  socio.listo_comer, ");
            strSQL.Append("  socio.pre_empacado, ");
            strSQL.Append("  socio.empacado, ");
            strSQL.Append("  socio.congelados, ");
            strSQL.Append("  socio.preservados_enlatados,   ");
            strSQL.Append("  socio.organico,   ");
            strSQL.Append("  socio.pk_socio,");
            //Certificaciones del comprador
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_comprador_certificacion cc ");
            strSQL.Append(string.Format("          WHERE cc.fk_comprador = {0} AND cc.estado_registro = 'A') ", pIdPerfil));
            strSQL.Append("           AS CertificacionesComprador, ");
            //Cantidad de Certificaciones del comprador cumplidas por el socio
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_comprador_certificacion cc, mmt_socio_certificacion sc ");
            strSQL.Append(string.Format("          WHERE     cc.fk_comprador = {0}", pIdPerfil));
            strSQL.Append("                AND cc.estado_registro = 'A' ");
            strSQL.Append("                AND cc.fk_certificacion = sc.fk_certificacion ");
            strSQL.Append("                AND sc.estado_registro = 'A' ");
            strSQL.Append("                AND sc.fk_socio = socio.pk_socio) ");
            strSQL.Append("           CertificacionesCumplidas ");

            // Tables are joined with commas, so every join condition lives in the WHERE clause
            // below; leaving one out multiplies the rows.
            strSQL.Append("  from mmt_comprador c, mmt_fruta f, mmt_producto p, mmt_membresia_match mem,");
            // The inline view gives one row per active partner per active fruit record, with the
            // commercial name found by matching the partner's nit in mmt_socio_crm; a partner with
            // no crm row drops out.
            strSQL.Append("  (  ");
            strSQL.Append("     Select s.pk_socio, ");
            strSQL.Append("     f.fk_producto, ");
            strSQL.Append("     f.estacionalidad, ");
            strSQL.Append("     f.fresco, ");
            strSQL.Append("     f.corte_fresco, ");
            strSQL.Append("     f.listo_comer,  ");
            strSQL.Append("     f.pre_empacado, ");
            strSQL.Append("     f.empacado,  ");
            strSQL.Append("     f.congelados,  ");
            strSQL.Append("     f.preservados_enlatados,");
            strSQL.Append("     crm.nombre_comercial,");
            strSQL.Append("     s.fk_membresia,");
            strSQL.Append("     f.organico");
            // This f belongs to the subquery and hides the outer f only inside it; outside, f is
            // the buyer's fruit row.
            strSQL.Append("     from mmt_socio s, mmt_fruta f,");
            strSQL.Append("          mmt_socio_crm crm  ");
            strSQL.Append("     where s.estado = 'A'");
            strSQL.Append("     And s.pk_socio = f.fk_perfil  ");
            strSQL.Append("     And f.estado_registro = 'A'");
            strSQL.Append("     And s.nit = crm.nit  ");
            strSQL.Append("  ) socio  ");
            // The buyer must be active and own active fruit rows on active products, so an
            // inactive or unknown buyer yields no rows at all.
            strSQL.Append("  Where c.pk_comprador = :idComprador ");
            strSQL.Append("  And c.estado =  'A' ");
            strSQL.Append("  And c.pk_comprador = f.fk_perfil  ");
            strSQL.Append("  And f.estado_registro = 'A'");
            strSQL.Append("  And f.fk_producto = p.pk_producto  ");
            strSQL.Append("  And p.estado_registro = 'A'");
            // Links buyer and partner through the shared product, giving one result row per pair
            // of fruit records with the same product.
            strSQL.Append("  And p.pk_producto = socio.fk_producto  ");
            
            // When requested, a partner is kept only if mmt_socio_mercado_contactar lists the
            // buyer's country for that partner.
            if (matchPorPais)
            {
                strSQL.Append("  And exists (   ");
                strSQL.Append("      select 1 from mmt_socio_mercado_contactar sm");
                strSQL.Append("      where sm.pk_socio = socio.pk_socio");
                strSQL.Append("      And sm.pk_pais = c.fk_pais) ");
            }

            // Keeps only pairs whose partner membership and buyer membership appear together in
            // one mmt_membresia_match row.
            strSQL.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            strSQL.Append(" And mem.id_membresia_comprador = c.fk_membresia");

            // The using block disposes the reader once the loop ends or an exception leaves it.
            using (IDataReader DR = (DBCommand.SqlCommand(strSQL.ToString()).AddParameter(":idComprador", DbType.Int32, pIdPerfil).ExecuteReader()))
            {
                while (DR.Read())
                {
                    // A new object per row keeps each list entry separate.
                    match = new MatchFruta();
                    // Columns 0, 12, 13 and 14 must hold numeric text, since int.Parse throws on
                    // anything else; the two COUNT columns always return a number.
                    match.IdProducto = int.Parse(DR.GetValue(0).ToString());
                    match.NombreProducto = DR.GetValue(1).ToString();
                    // Here Empresa holds the partner's commercial name; GetMatchSocios fills it
                    // with the buyer's name prefixed by its country.
                    match.Empresa = DR.GetValue(2).ToString();
                    match.Estacionalidad = DR.GetValue(3).ToString();
                    match.Fresco = DR.GetValue(4).ToString();
                    match.CorteFresco = DR.GetValue(5).ToString();
                    match.ListoComer = DR.GetValue(6).ToString();
                    match.PreEmpacado = DR.GetValue(7).ToString();
                    match.Empacado = DR.GetValue(8).ToString();
                    match.Congelados = DR.GetValue(9).ToString();
                    match.PreservadosEnlatados = DR.GetValue(10).ToString();
                    match.Organico = DR.GetValue(11).ToString();
                    // IdPerfil receives the matched partner's id, not the buyer id that was passed
                    // in.
                    match.IdPerfil = int.Parse(DR.GetValue(12).ToString());
                    match.CantidadCertificaciones = int.Parse(DR.GetValue(13).ToString());
                    match.CantidadCertCoincidentes = int.Parse(DR.GetValue(14).ToString());
                    lstMatch.Add(match);
                }

                // The list is fully built before the reader is disposed, so callers do not depend
                // on the open reader.
                return lstMatch;
            }
        }
        
        /// <summary>
        /// Esta operación obtiene el proceso de Match  de un socio por medio de su identificador.
        /// </summary>
        /// <param name="pIdPerfil">Identificador del socio.</param>
        /// <param name="matchPorPais">Parametro de tipo booleano para verificar si coincide con el país de busqueda.</param>
        /// <returns>Retorna el Match por medio del identificador de un comprador.</returns>
        public static IEnumerable<MatchFruta> GetMatchSocios(int pIdPerfil, bool matchPorPais)
        {
            List<MatchFruta> lstMatch = new List<MatchFruta>();
            MatchFruta match = new MatchFruta();

            StringBuilder strSQL = new StringBuilder();

            // Same column order and ordinals as GetMatchCompradores, with buyer data in place of
            // partner data.
            strSQL.Append(" select  ");
            strSQL.Append("  p.pk_producto, ");
            strSQL.Append("  p.nombre Producto,");
            strSQL.Append("  compr.nombre_empresa,");
            strSQL.Append("  compr.estacionalidad,");
            strSQL.Append("  compr.fresco, ");
            strSQL.Append("  compr.corte_fresco, ");
            strSQL.Append("  compr.listo_comer, ");
            strSQL.Append("  compr.pre_empacado, ");
            strSQL.Append("  compr.empacado, ");
            strSQL.Append("  compr.congelados, ");
            strSQL.Append("  compr.preservados_enlatados, ");
            strSQL.Append("  compr.organico, ");
            strSQL.Append("  compr.pk_comprador,");
            //Certificaciones del comprador
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_comprador_certificacion cc ");
            strSQL.Append("          WHERE     cc.fk_comprador = compr.pk_comprador ");
            strSQL.Append("                AND cc.estado_registro = 'A') ");
            strSQL.Append("           AS CertificacionesComprador, ");
            //Cantidad de Certificaciones del comprador cumplidas por el socio
            strSQL.Append("        (SELECT COUNT (1) ");
            strSQL.Append("           FROM mmt_socio_certificacion sc, mmt_comprador_certificacion cc ");
            strSQL.Append(string.Format("          WHERE     sc.fk_socio = {0}", pIdPerfil));
            strSQL.Append("                AND sc.estado_registro = 'A' ");
            strSQL.Append("                AND sc.fk_certificacion = cc.fk_certificacion ");
            strSQL.Append("                AND cc.fk_comprador = compr.pk_comprador ");
            strSQL.Append("                AND cc.estado_registro = 'A') ");
            strSQL.Append("           CertificacionesCumplidas ");

            strSQL.Append("  from mmt_socio s, mmt_fruta f, mmt_producto p, mmt_membresia_match mem,");
            // Gives one row per active buyer per active fruit record. Joining mmt_pais on fk_pais
            // drops buyers whose country has no row there.
            strSQL.Append("  ( ");
            strSQL.Append("     select c.pk_comprador, ");
            // Builds the display name as country description, " - ", then company name, using the
            // || concatenation operator.
            strSQL.Append("     pa.descripcion || ' - ' || c.nombre_empresa nombre_empresa,");
            strSQL.Append("     f.fk_producto, ");
            strSQL.Append("     f.estacionalidad, ");
            strSQL.Append("     f.fresco, ");
            strSQL.Append("     f.corte_fresco, ");
            strSQL.Append("     f.listo_comer,  ");
            strSQL.Append("     f.pre_empacado, ");
            strSQL.Append("     f.empacado,  ");
            strSQL.Append("     f.congelados,  ");
            strSQL.Append("     f.preservados_enlatados,   ");
            strSQL.Append("     c.fk_pais,");
            strSQL.Append("     c.fk_membresia,");
            strSQL.Append("     f.organico");
            strSQL.Append("     from mmt_comprador c, mmt_fruta f, mmt_pais pa");
            strSQL.Append("     where c.estado = 'A' ");
            strSQL.Append("     And c.pk_comprador = f.fk_perfil ");
            strSQL.Append("     And f.estado_registro = 'A'");
            strSQL.Append("     And c.fk_pais = pa.pais");
            strSQL.Append("  ) compr ");

            // The partner must be active and own active fruit rows on active products; otherwise
            // no rows come back.
            strSQL.Append("  where s.pk_socio = :idSocio ");
            strSQL.Append("  And s.estado = 'A'");
            strSQL.Append("  And s.pk_socio = f.fk_perfil ");
            strSQL.Append("  And f.estado_registro = 'A'");
            strSQL.Append("  And f.fk_producto = p.pk_producto ");
            strSQL.Append("  And p.estado_registro = 'A'");
            strSQL.Append("  And p.pk_producto = compr.fk_producto");
            
            // When requested, a buyer is kept only if its country is among the partner's contact
            // markets; :idSocio appears a second time in this clause.
            if (matchPorPais)
            {
                strSQL.Append("  And exists ( ");
                strSQL.Append("      select 1 from mmt_socio_mercado_contactar sm");
                strSQL.Append("      where sm.pk_socio =  :idSocio ");
                strSQL.Append("      And sm.pk_pais = compr.fk_pais) ");
            }

            // Same membership rule seen from the partner side: buyer membership and partner
            // membership must be paired in mmt_membresia_match.
            strSQL.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            strSQL.Append(" And mem.id_membresia_socio = s.fk_membresia");

            using (IDataReader DR = (DBCommand.SqlCommand(strSQL.ToString()).AddParameter(":idSocio", DbType.Int32, pIdPerfil).ExecuteReader()))
            {
                while (DR.Read())
                {
                    match = new MatchFruta();
                    match.IdProducto = int.Parse(DR.GetValue(0).ToString());
                    match.NombreProducto = DR.GetValue(1).ToString();
                    // Empresa receives the country-prefixed buyer name built in the inline view.
                    match.Empresa = DR.GetValue(2).ToString();
                    match.Estacionalidad = DR.GetValue(3).ToString();
                    match.Fresco = DR.GetValue(4).ToString();
                    match.CorteFresco = DR.GetValue(5).ToString();
                    match.ListoComer = DR.GetValue(6).ToString();
                    match.PreEmpacado = DR.GetValue(7).ToString();
                    match.Empacado = DR.GetValue(8).ToString();
                    match.Congelados = DR.GetValue(9).ToString();
                    match.PreservadosEnlatados = DR.GetValue(10).ToString();
                    match.Organico = DR.GetValue(11).ToString();
                    // IdPerfil receives the matched buyer's id, not the partner id that was passed
                    // in.
                    match.IdPerfil = int.Parse(DR.GetValue(12).ToString());
                    match.CantidadCertificaciones = int.Parse(DR.GetValue(13).ToString());
                    match.CantidadCertCoincidentes = int.Parse(DR.GetValue(14).ToString());
                    lstMatch.Add(match);
                }

                // The list is fully built before the reader is disposed; no matches gives an empty
                // list.
                return lstMatch;
            }         
        }
    }
}
