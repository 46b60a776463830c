/*
 * Finds ornamental-product matches between buyers and members in both directions, in the same way
 * as the furniture matches. The only differences are that seasonality and monthly capacity replace
 * the furniture attributes and that the matched profile's id is kept. GetMatchCompradores starts
 * from a buyer and returns members; GetMatchSocios starts from a member and returns buyers. Each
 * adds an optional country filter and the membership pairing from mmt_membresia_match, then reads
 * eight columns by position into one MatchOrnamental per row.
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
    /// Adds two text attributes. IdProducto, NombreProducto, Empresa, IdPerfil and the
    /// certification counts assigned below are inherited from Match.
    /// </summary>
    public class MatchOrnamental : Match
    {
        /// <summary>
        /// Estacionalidad
        /// </summary>
        public string Estacionalidad { get; set; }

        /// <summary>
        /// Produccion al mes
        /// </summary>
        public string ProduccionPorMes { get; set; }

        /// <summary>
        /// Consulta de match de compradores para ornamental
        /// </summary>
        /// <param name="pIdPerfil">Id Perfil</param>
        /// <param name="matchPorPais">True:si desea match por pais, False: si no se desea</param>
        /// <returns>Datos.</returns>
        public static IEnumerable<MatchOrnamental> GetMatchCompradores(int pIdPerfil, bool matchPorPais)
        {
            // tp gathers the results; x is replaced by a new instance for every row read.
            var tp = new List<MatchOrnamental>();
            var x = new MatchOrnamental();
            var consulta = new StringBuilder();

            // The eight selected columns are read by position below: product key, product name,
            // company, seasonality, monthly capacity, matched profile key and two counts. Any
            // change to this list must shift those indexes.
            consulta.Append(" select ");
            consulta.Append("  p.pk_producto, ");
            consulta.Append("  p.nombre Producto,   ");
            consulta.Append("  socio.nombre_comercial Socio,      ");
            consulta.Append("  socio.estacionalidad,  ");
            consulta.Append("  socio.capacidad_mes,  ");
            // Selecting socio.pk_socio lets each result keep the matched member's id in IdPerfil;
            // GetMatchSocios stores the buyer's id there instead.
            consulta.Append("  socio.pk_socio,");

            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_comprador_certificacion cc ");
            // The buyer's active certification count depends only on pIdPerfil, so it is equal on
            // every row of one call.
            consulta.Append(string.Format("          WHERE cc.fk_comprador = {0} AND cc.estado_registro = 'A') ", pIdPerfil));
            consulta.Append("           AS CertificacionesComprador, ");

            // Counts the buyer's active certifications that this member also holds actively. For
            // example, buyer A, B, C against member B, C, D gives 2.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_comprador_certificacion cc, mmt_socio_certificacion sc ");
            consulta.Append(string.Format("          WHERE     cc.fk_comprador = {0}", pIdPerfil));
            consulta.Append("                AND cc.estado_registro = 'A' ");
            consulta.Append("                AND cc.fk_certificacion = sc.fk_certificacion ");
            consulta.Append("                AND sc.estado_registro = 'A' ");
            consulta.Append("                AND sc.fk_socio = socio.pk_socio) ");
            consulta.Append("           CertificacionesCumplidas ");

            consulta.Append("  from mmt_comprador c, mmt_ornamental o, mmt_producto p, mmt_membresia_match mem,");

            // The subquery pairs each active member with each active ornamental row and its trade
            // name, matched by nit in mmt_socio_crm. Members without such a row are left out.
            consulta.Append("  (  ");
            consulta.Append("     Select s.pk_socio, ");
            consulta.Append("     o.fk_producto, ");
            consulta.Append("     o.estacionalidad, ");
            consulta.Append("     o.capacidad_mes, ");
            consulta.Append("     crm.nombre_comercial,");
            consulta.Append("     s.fk_membresia");
            consulta.Append("     from mmt_socio s, mmt_ornamental o, mmt_socio_crm crm ");
            consulta.Append("     where s.estado = 'A' ");
            consulta.Append("     And s.pk_socio = o.fk_perfil  ");
            consulta.Append("     And o.estado_registro = 'A' ");
            consulta.Append("     And s.nit = crm.nit  ");
            consulta.Append("  ) socio  ");

            // The buyer must be active, with an active ornamental row for the same active product
            // as the member.
            consulta.Append("  where c.pk_comprador = :idComprador ");
            consulta.Append("  And c.estado = 'A'");
            consulta.Append("  And c.pk_comprador = o.fk_perfil  ");
            consulta.Append("  And o.estado_registro = 'A' ");
            consulta.Append("  And o.fk_producto = p.pk_producto  ");
            consulta.Append("  And p.estado_registro = 'A' ");
            consulta.Append("  And p.pk_producto = socio.fk_producto  ");
            // With matchPorPais, the member must list the buyer's country among the countries it
            // wants to contact.
            if (matchPorPais)
            {
                consulta.Append("  And exists (   ");
                consulta.Append("      select 1 from mmt_socio_mercado_contactar sm       ");
                consulta.Append("      where sm.pk_socio = socio.pk_socio  ");
                consulta.Append("      And sm.pk_pais = c.fk_pais) ");
            }
            // Only member and buyer memberships paired in mmt_membresia_match produce a result.
            consulta.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            consulta.Append(" And mem.id_membresia_comprador = c.fk_membresia");

            // The using block disposes the reader after the loop ends or throws.
            using (var read = DBCommand.SqlCommand(consulta.ToString())
                .AddParameter(":idComprador", DbType.Int32, pIdPerfil)
                .ExecuteReader())
            {
                while (read.Read())
                {
                    x = new MatchOrnamental();

                    x.IdProducto = int.Parse(read.GetValue(0).ToString()); // P.PK_PRODUCTO, 
                    x.NombreProducto = read.GetValue(1).ToString(); // P.NOMBRE,  
                    x.Empresa = read.GetValue(2).ToString(); // SOCIO.NOMBRE_COMERCIAL 
                    x.Estacionalidad = read.GetValue(3).ToString(); // ORNAMENTAL.ESTACIONALIDAD 
                    x.ProduccionPorMes = read.GetValue(4).ToString(); // ORNAMENTAL.CAPACIDAD_MES 
                    // The member key is parsed back to an int for IdPerfil.
                    x.IdPerfil = int.Parse(read.GetValue(5).ToString()); // SOCIO.PK_SOCIO 
                    x.CantidadCertificaciones = int.Parse(read.GetValue(6).ToString()); // CERTIFICACIONES COMPRADOR 
                    x.CantidadCertCoincidentes = int.Parse(read.GetValue(7).ToString()); // CERTIFICACIONES CUMPLIDAS
                    tp.Add(x);
                }
            }
            // When nothing matches, an empty list is returned rather than null.
            return tp;
        }

        /// <summary>
        /// Match socios ornamental
        /// </summary>
        /// <param name="pIdPerfil">Id perfil</param>
        /// <param name="matchPorPais">True:si desea match por pais, False: si no se desea</param>
        /// <returns>Datos.</returns>
        public static IEnumerable<MatchOrnamental> GetMatchSocios(int pIdPerfil, bool matchPorPais)
        {
            var tp = new List<MatchOrnamental>();
            var x = new MatchOrnamental();
            var consulta = new StringBuilder();

            // Uses the same eight-position layout as GetMatchCompradores, but with the buyer's
            // name, seasonality, capacity and key.
            consulta.Append(" select  ");
            consulta.Append("  p.pk_producto, ");
            consulta.Append("  p.nombre Producto,  ");
            consulta.Append("  compr.nombre_empresa comprador,     ");
            consulta.Append("  compr.estacionalidad,  ");
            consulta.Append("  compr.capacidad_mes, ");
            consulta.Append("  compr.pk_comprador,");

            // Counts each matched buyer's active certifications, so the value can change from row
            // to row.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_comprador_certificacion cc ");
            consulta.Append("          WHERE     cc.fk_comprador = compr.pk_comprador ");
            consulta.Append("                AND cc.estado_registro = 'A') ");
            consulta.Append("           AS CertificacionesComprador, ");

            // Counts certifications held actively by both the given member and this row's buyer.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_socio_certificacion sc, mmt_comprador_certificacion cc ");
            consulta.Append(string.Format("          WHERE     sc.fk_socio = {0}", pIdPerfil));
            consulta.Append("                AND sc.estado_registro = 'A' ");
            consulta.Append("                AND sc.fk_certificacion = cc.fk_certificacion ");
            consulta.Append("                AND cc.fk_comprador = compr.pk_comprador ");
            consulta.Append("                AND cc.estado_registro = 'A') ");
            consulta.Append("           CertificacionesCumplidas ");

            consulta.Append("  from mmt_socio s, mmt_ornamental o, mmt_producto p, mmt_membresia_match mem,");

            consulta.Append("  ( ");
            consulta.Append("     select c.pk_comprador, ");
            // The company text is the country description, " - " and the buyer's company name.
            // Buyers whose country has no mmt_pais row drop out of the join.
            consulta.Append("     pa.descripcion || ' - ' || c.nombre_empresa nombre_empresa,");
            consulta.Append("     o.fk_producto, ");
            consulta.Append("     o.estacionalidad, ");
            consulta.Append("     o.capacidad_mes,     ");
            consulta.Append("     c.fk_pais,");
            consulta.Append("     c.fk_membresia");

            consulta.Append("     from mmt_comprador c, mmt_ornamental o, mmt_pais pa ");
            consulta.Append("     Where c.estado = 'A' ");
            consulta.Append("     And c.pk_comprador = o.fk_perfil ");
            consulta.Append("     And o.estado_registro = 'A' ");
            consulta.Append("     And c.fk_pais = pa.pais");
            consulta.Append("  ) compr ");

            // The member must be active and must offer the same active ornamental product through
            // an active row.
            consulta.Append("  where s.pk_socio = :idSocio ");
            consulta.Append("  And s.estado = 'A' ");
            consulta.Append("  And s.pk_socio = o.fk_perfil ");
            consulta.Append("  And o.estado_registro = 'A' ");
            consulta.Append("  And o.fk_producto = p.pk_producto ");
            consulta.Append("  And p.estado_registro = 'A' ");
            consulta.Append("  And p.pk_producto = compr.fk_producto ");
            if (matchPorPais)
            {
                // The :idSocio placeholder appears again in this EXISTS clause. The buyer's
                // country must be in the member's list of countries to contact.
                consulta.Append("  And exists ( ");
                consulta.Append("      select 1 from mmt_socio_mercado_contactar sm  ");
                consulta.Append("      where sm.pk_socio =  :idSocio ");
                consulta.Append("      And sm.pk_pais = compr.fk_pais) ");
            }
            // The membership pairing runs the same way as in GetMatchCompradores: buyer in
            // id_membresia_comprador, member in id_membresia_socio.
            consulta.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            consulta.Append(" And mem.id_membresia_socio = s.fk_membresia");

            using (var read = DBCommand.SqlCommand(consulta.ToString())
                .AddParameter(":idSocio", DbType.Int32, pIdPerfil)
                .ExecuteReader())
            {
                while (read.Read())
                {
                    x = new MatchOrnamental();

                    x.IdProducto = int.Parse(read.GetValue(0).ToString()); // P.PK_PRODUCTO, 
                    x.NombreProducto = read.GetValue(1).ToString(); // P.NOMBRE,  
                    x.Empresa = read.GetValue(2).ToString(); // COMPR.NOMBRE_EMPRESA 
                    x.Estacionalidad = read.GetValue(3).ToString(); // COMPR.ESTACIONALIDAD 
                    x.ProduccionPorMes = read.GetValue(4).ToString(); // COMPR.CAPACIDAD_MES 
                    // IdPerfil here holds the buyer's key rather than a member's.
                    x.IdPerfil = int.Parse(read.GetValue(5).ToString()); // COMPR.PK_COMPRADOR 
                    x.CantidadCertificaciones = int.Parse(read.GetValue(6).ToString()); // CERTIFICACIONES COMPRADOR 
                    x.CantidadCertCoincidentes = int.Parse(read.GetValue(7).ToString()); // CERTIFICACIONES CUMPLIDAS
                    tp.Add(x);
                }
            }
            // When no buyer matches, an empty list is returned rather than null.
            return tp;
        }
    }
}
