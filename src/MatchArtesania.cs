/*
 * Finds craft-sector matches, in both directions, between buyers and partners who recorded the
 * same active product in mmt_artesania. GetMatchCompradores starts from a buyer id and returns
 * partners; GetMatchSocios starts from a partner id and returns buyers. Both keep only pairs whose
 * memberships are linked in mmt_membresia_match. Both can limit results to countries the partner
 * wants to reach, and both count certifications so that Match.CumpleConCertificaciones can judge
 * each row. Each result row becomes a new MatchArtesania whose fifteen text fields copy the other
 * side's style, material and finish columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
    public class MatchArtesania : Match
    {
        #region Propiedades artesania        
        /// <summary>
        /// Each value is copied as text from the matched side's mmt_artesania row; a NULL database
        /// value becomes an empty string.
        /// </summary>
        public string Textil { get; set; }        
        public string Madera { get; set; }        
        public string Cuero { get; set; }
        public string Vidrio { get; set; }        
        public string HierroForjado { get; set; }        
        public string FibraNatural { get; set; }
        public string MaterialReciclado { get; set; }
        public string HiloPlastico { get; set; }        
        public string Cereria { get; set; }        
        public string EstiloClasico { get; set; }
        public string EstiloContemporaneo { get; set; }
        public string EstiloRustico { get; set; }        
        public string AcabadoAlto { get; set; }
        public string AcabadoMedio { get; set; }
        public string AcabadoSencillo { get; set; }
        #endregion

        /// <summary>
        /// pIdPerfil is a buyer's pk_comprador. Returns one row for each active partner whose
        /// active craft record names the same active product that the active buyer recorded.
        /// IdPerfil of each result is the partner's pk_socio, and Empresa is the partner's trade
        /// name from mmt_socio_crm.
        /// </summary>
        public static IEnumerable<MatchArtesania> GetMatchCompradores(int pIdPerfil, bool matchPorPais)
        {
            List<MatchArtesania> temLista = new List<MatchArtesania>();
            MatchArtesania temMatch = new MatchArtesania();

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("  p.pk_producto, ");
            sql.Append("  p.nombre Producto,   ");
            sql.Append("  socio.nombre_comercial Socio,      ");
            sql.Append("  socio.estilo_clasico, ");
            sql.Append("  socio.estilo_contemporaneo, ");
            sql.Append("  socio.estilo_rustico, ");
            sql.Append("  socio.textil, ");
            sql.Append("  socio.madera, ");
            sql.Append("  socio.cuero, ");
            sql.Append("  socio.vidrio, ");
            sql.Append("  socio.hierro_forjado, ");
            sql.Append("  socio.fibra_natural, ");
            sql.Append("  socio.material_reciclado,  ");
            sql.Append("  socio.hilo_plastico, ");
            sql.Append("  socio.cereria, ");
            sql.Append("  socio.acabado_alto, ");
            sql.Append("  socio.acabado_medio, ");
            sql.Append("  socio.acabado_sencillo,   ");
            // Counts the buyer's active certifications; it does not depend on the partner, so
            // every row of one call carries the same number.
            sql.Append("        (SELECT COUNT (1) ");
            sql.Append("           FROM mmt_comprador_certificacion cc ");
            // The buyer id is written into the text here, while the outer query binds the same
            // value as :idComprador.
            sql.Append("          WHERE cc.fk_comprador = " + pIdPerfil + " AND cc.estado_registro = 'A') ");
            sql.Append("           AS CertificacionesComprador, ");
            // Counts the buyer's active certifications that this partner also holds actively.
            // Example: the buyer has certifications 4, 5 and 9 and the partner holds 4 and 9,
            // giving 3 and 2, so CumpleConCertificaciones is false.
            sql.Append("        (SELECT COUNT (1) ");
            sql.Append("           FROM mmt_comprador_certificacion cc, mmt_socio_certificacion sc ");
            sql.Append("          WHERE     cc.fk_comprador = " + pIdPerfil);
            sql.Append("                AND cc.estado_registro = 'A' ");
            sql.Append("                AND cc.fk_certificacion = sc.fk_certificacion ");
            sql.Append("                AND sc.estado_registro = 'A' ");
            sql.Append("                AND sc.fk_socio = socio.pk_socio) ");
            sql.Append("           CertificacionesCumplidas, ");
            sql.Append("  socio.pk_socio");
            sql.Append("  from mmt_comprador c, mmt_artesania a, mmt_producto p,mmt_membresia_match mem,");
            //socio
            sql.Append("  (  ");
            // Inline view of every active partner with its active craft records, one row per
            // record; its alias a is separate from the outer a, which is the buyer's record.
            sql.Append("     Select s.pk_socio, ");
            sql.Append("     a.fk_producto, ");
            sql.Append("     a.estilo_clasico, ");
            sql.Append("     a.estilo_contemporaneo, ");
            sql.Append("     a.estilo_rustico, ");
            sql.Append("     a.textil, ");
            sql.Append("     a.madera, ");
            sql.Append("     a.cuero, ");
            sql.Append("     a.vidrio, ");
            sql.Append("     a.hierro_forjado, ");
            sql.Append("     a.fibra_natural, ");
            sql.Append("     a.material_reciclado,  ");
            sql.Append("     a.hilo_plastico, ");
            sql.Append("     a.cereria, ");
            sql.Append("     a.acabado_alto, ");
            sql.Append("     a.acabado_medio, ");
            sql.Append("     a.acabado_sencillo,  ");
            sql.Append("     crm.nombre_comercial, ");
            sql.Append("     s.fk_membresia");
            sql.Append("     from mmt_socio s, mmt_artesania a, mmt_socio_crm crm");

            sql.Append("     where s.estado = 'A'  ");
            sql.Append("     And s.pk_socio = a.fk_perfil");
            sql.Append("     And a.estado_registro = 'A'");
            // Partners are joined to their trade-name row by nit, so a partner without an
            // mmt_socio_crm row drops out of the results.
            sql.Append("     And s.nit = crm.nit  ");
            sql.Append("  ) socio  ");
            //socio
            sql.Append("  where c.pk_comprador = :idComprador ");
            sql.Append("  And c.estado = 'A' ");
            sql.Append("  And c.pk_comprador = a.fk_perfil  ");
            sql.Append("  And a.estado_registro = 'A'");
            sql.Append("  And a.fk_producto = p.pk_producto  ");
            sql.Append("  And p.estado_registro = 'A'");
            // Linking the buyer's product to the partner's product is what makes a pair a match.
            sql.Append("  And p.pk_producto = socio.fk_producto  ");//campo con nombre diferente
            // With matchPorPais, a partner is kept only if mmt_socio_mercado_contactar lists the
            // buyer's country for it; without it, country plays no part.
            if (matchPorPais)
            {
                sql.Append("  And exists (   ");
                sql.Append("      select 1 from mmt_socio_mercado_contactar sm       ");
                sql.Append("      where sm.pk_socio = socio.pk_socio  ");
                sql.Append("      And sm.pk_pais = c.fk_pais) ");
            }
            // A pair survives only when mmt_membresia_match has a row linking the partner's
            // membership to the buyer's membership.
            sql.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            sql.Append(" And mem.id_membresia_comprador = c.fk_membresia");

            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdPerfil).ExecuteReader())
            {
                while (dr.Read())
                {
                    temMatch = new MatchArtesania();
                    // Indexes follow the SELECT list: 0-2 are product and partner, 3-5 styles,
                    // 6-14 materials, 15-17 finishes, 18-19 certification counts and 20 the
                    // partner id. Reordering the list means renumbering these reads.
                    temMatch.IdProducto = int.Parse(dr.GetValue(0).ToString());
                    temMatch.NombreProducto = dr.GetValue(1).ToString();
                    temMatch.Empresa = dr.GetValue(2).ToString();
                    temMatch.EstiloClasico = dr.GetValue(3).ToString();
                    temMatch.EstiloContemporaneo = dr.GetValue(4).ToString();
                    temMatch.EstiloRustico= dr.GetValue(5).ToString();
                    temMatch.Textil = dr.GetValue(6).ToString();
                    temMatch.Madera = dr.GetValue(7).ToString();
                    temMatch.Cuero= dr.GetValue(8).ToString();
                    temMatch.Vidrio = dr.GetValue(9).ToString();
                    temMatch.HierroForjado = dr.GetValue(10).ToString();
                    temMatch.FibraNatural = dr.GetValue(11).ToString();
                    temMatch.MaterialReciclado = dr.GetValue(12).ToString();
                    temMatch.HiloPlastico= dr.GetValue(13).ToString();
                    temMatch.Cereria = dr.GetValue(14).ToString();
                    temMatch.AcabadoAlto = dr.GetValue(15).ToString();
                    temMatch.AcabadoMedio = dr.GetValue(16).ToString();
                    temMatch.AcabadoSencillo = dr.GetValue(17).ToString();                   

                    // COUNT never yields NULL, so these parses always see digits rather than the
                    // empty string a NULL would give.
                    temMatch.CantidadCertificaciones = int.Parse(dr.GetValue(18).ToString());
                    temMatch.CantidadCertCoincidentes = int.Parse(dr.GetValue(19).ToString());
                    temMatch.IdPerfil = int.Parse(dr.GetValue(20).ToString());
                    temLista.Add(temMatch);
                }
            }

            return temLista;
        }

        /// <summary>
        /// The mirror of GetMatchCompradores. pIdPerfil is a partner's pk_socio, and each result is
        /// an active buyer with an active craft record for one of the partner's active products.
        /// IdPerfil holds the buyer's pk_comprador.
        /// </summary>
        public static IEnumerable<MatchArtesania> GetMatchSocios(int pIdPerfil, bool matchPorPais)
        {
            List<MatchArtesania> temLista = new List<MatchArtesania>();
            MatchArtesania temMatch = new MatchArtesania();

            StringBuilder sql = new StringBuilder();
            sql.Append(" select  ");
            sql.Append("  p.pk_producto, ");
            sql.Append("  p.nombre Producto,  ");
            sql.Append("  compr.nombre_empresa comprador,     ");
            sql.Append("  compr.estilo_clasico, ");
            sql.Append("  compr.estilo_contemporaneo, ");
            sql.Append("  compr.estilo_rustico, ");
            sql.Append("  compr.textil, ");
            sql.Append("  compr.madera, ");
            sql.Append("  compr.cuero, ");
            sql.Append("  compr.vidrio, ");
            sql.Append("  compr.hierro_forjado, ");
            sql.Append("  compr.fibra_natural, ");
            sql.Append("  compr.material_reciclado,  ");
            sql.Append("  compr.hilo_plastico, ");
            sql.Append("  compr.cereria, ");
            sql.Append("  compr.acabado_alto, ");
            sql.Append("  compr.acabado_medio, ");
            sql.Append("  compr.acabado_sencillo, ");
            // Counts the matched buyer's active certifications, so unlike in the buyer-side search
            // this number varies from row to row.
            sql.Append("        (SELECT COUNT (1) ");
            sql.Append("           FROM mmt_comprador_certificacion cc ");
            sql.Append("          WHERE     cc.fk_comprador = compr.pk_comprador ");
            sql.Append("                AND cc.estado_registro = 'A') ");
            sql.Append("           AS CertificacionesComprador, ");
            // Counts how many of those certifications the partner holds actively, so
            // CumpleConCertificaciones is true when the partner covers all of the buyer's
            // certifications.
            sql.Append("        (SELECT COUNT (1) ");
            sql.Append("           FROM mmt_socio_certificacion sc, mmt_comprador_certificacion cc ");
            sql.Append("          WHERE     sc.fk_socio = " + pIdPerfil);
            sql.Append("                AND sc.estado_registro = 'A' ");
            sql.Append("                AND sc.fk_certificacion = cc.fk_certificacion ");
            sql.Append("                AND cc.fk_comprador = compr.pk_comprador ");
            sql.Append("                AND cc.estado_registro = 'A') ");
            sql.Append("           CertificacionesCumplidas, ");
            sql.Append(" compr.pk_comprador");
            sql.Append("  from mmt_socio s, mmt_artesania a, mmt_producto p, mmt_membresia_match mem,");
            sql.Append("  ( ");
            sql.Append("     select c.pk_comprador, ");
            // Empresa becomes the country description, a dash and the company name, joined with ||
            // inside the view; a buyer whose fk_pais has no mmt_pais row drops out.
            sql.Append("     pa.descripcion || ' - ' || c.nombre_empresa nombre_empresa,");
            sql.Append("     a.fk_producto, ");
            sql.Append("     a.estilo_clasico, ");
            sql.Append("     a.estilo_contemporaneo, ");
            sql.Append("     a.estilo_rustico, ");
            sql.Append("     a.textil, ");
            sql.Append("     a.madera, ");
            sql.Append("     a.cuero, ");
            sql.Append("     a.vidrio, ");
            sql.Append("     a.hierro_forjado, ");
            sql.Append("     a.fibra_natural, ");
            sql.Append("     a.material_reciclado,  ");
            sql.Append("     a.hilo_plastico, ");
            sql.Append("     a.cereria, ");
            sql.Append("     a.acabado_alto, ");
            sql.Append("     a.acabado_medio, ");
            sql.Append("     a.acabado_sencillo,");
            sql.Append("     c.fk_membresia,");
            sql.Append("     c.fk_pais");
            sql.Append("     from mmt_comprador c, mmt_artesania a, mmt_pais pa ");
            sql.Append("     Where c.estado = 'A' ");
            sql.Append("     And c.pk_comprador = a.fk_perfil ");
            sql.Append("     And a.estado_registro = 'A' ");
            sql.Append("     And c.fk_pais = pa.pais");
            sql.Append("  ) compr ");
            sql.Append("  where s.pk_socio = :idSocio ");
            sql.Append("  And s.estado = 'A' ");
            sql.Append("  And s.pk_socio = a.fk_perfil ");
            sql.Append("  And a.estado_registro = 'A' ");
            sql.Append("  And a.fk_producto = p.pk_producto ");
            sql.Append("  And p.estado_registro = 'A' ");
            sql.Append("  And p.pk_producto = compr.fk_producto ");
            // This country filter checks the partner's own target list against each buyer's
            // country; the :idSocio placeholder appears in it a second time, while only one
            // parameter is added.
            if (matchPorPais)
            {
                sql.Append("  And exists ( ");
                sql.Append("      select 1 from mmt_socio_mercado_contactar sm  ");
                sql.Append("      where sm.pk_socio =  :idSocio ");
                sql.Append("      And sm.pk_pais = compr.fk_pais) ");
            }
            // Membership pairing runs in the same direction as in the buyer-side search: the
            // buyer's membership goes to id_membresia_comprador and the partner's to
            // id_membresia_socio.
            sql.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            sql.Append(" And mem.id_membresia_socio = s.fk_membresia");
            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).AddParameter(":idSocio", DbType.Int32, pIdPerfil).ExecuteReader())
            {
                while (dr.Read())
                {
                    temMatch = new MatchArtesania();
                    // Uses the same positional layout as the buyer-side reader, so both SELECT
                    // lists must keep the same column order.
                    temMatch.IdProducto = int.Parse(dr.GetValue(0).ToString());
                    temMatch.NombreProducto = dr.GetValue(1).ToString();
                    temMatch.Empresa = dr.GetValue(2).ToString();
                    temMatch.EstiloClasico = dr.GetValue(3).ToString();
                    temMatch.EstiloContemporaneo = dr.GetValue(4).ToString();
                    temMatch.EstiloRustico = dr.GetValue(5).ToString();
                    temMatch.Textil = dr.GetValue(6).ToString();
                    temMatch.Madera = dr.GetValue(7).ToString();
                    temMatch.Cuero= dr.GetValue(8).ToString();
                    temMatch.Vidrio = dr.GetValue(9).ToString();
                    temMatch.HierroForjado = dr.GetValue(10).ToString();
                    temMatch.FibraNatural = dr.GetValue(11).ToString();
                    temMatch.MaterialReciclado= dr.GetValue(12).ToString();
                    temMatch.HiloPlastico = dr.GetValue(13).ToString();
                    temMatch.Cereria = dr.GetValue(14).ToString();
                    temMatch.AcabadoAlto = dr.GetValue(15).ToString();
                    temMatch.AcabadoMedio = dr.GetValue(16).ToString();
                    temMatch.AcabadoSencillo = dr.GetValue(17).ToString();
                    temMatch.CantidadCertificaciones = int.Parse(dr.GetValue(18).ToString());
                    temMatch.CantidadCertCoincidentes = int.Parse(dr.GetValue(19).ToString());
                    // Position 20 is compr.pk_comprador, so here IdPerfil identifies the buyer,
                    // not the partner passed in.
                    temMatch.IdPerfil = int.Parse(dr.GetValue(20).ToString());
                    temLista.Add(temMatch);
                }
            }

            return temLista;
        }
    }
}
