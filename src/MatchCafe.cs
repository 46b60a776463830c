/*
 * Finds coffee-sector matches, in both directions, between buyers and partners who recorded the
 * same product in mmt_cafe. GetMatchCompradores starts from a buyer id and returns partners;
 * GetMatchSocios starts from a partner id and returns buyers. Both always require the buyer's
 * country to be in the partner's target list in mmt_socio_mercado_contactar, and the two
 * memberships to be linked in mmt_membresia_match. Neither method fills the certification counts,
 * so they stay 0 and CumpleConCertificaciones reports true for every result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
    public class MatchCafe : Match
    {
        #region Propiedades cafe
        /// <summary>
        /// Filled with int.Parse, so a NULL or non-numeric production value in the database makes
        /// the read fail with a FormatException.
        /// </summary>
        public int ProduccionAnual { get; set; }
        public string DisponibleExportacion { get; set; }
        public string PeriodoCosecha { get; set; }
        public string PeriodoEnvio { get; set; }
        public string Variedades { get; set; }
        public string TipoCafe { get; set; }
        public string Clientes { get; set; }
        public string Altitud { get; set; }
        public string TemperaturaAmbiente { get; set; }
        public string PrecipitacionAnual { get; set; }        
        #endregion

        /// <summary>
        /// pIdPerfil is the buyer's pk_comprador. Each row describes a partner's coffee offer for a
        /// product the buyer also recorded, with Empresa set to the partner's trade name. IdPerfil
        /// is not set and stays 0.
        /// </summary>
        public static IEnumerable<MatchCafe> GetMatchCompradores(int pIdPerfil)
        {
            List<MatchCafe> temLista = new List<MatchCafe>();
            MatchCafe temMatch = new MatchCafe();

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("  p.pk_producto, ");
            sql.Append("  p.nombre Producto,   ");
            sql.Append("  socio.nombre_comercial Socio,      ");
            sql.Append("  socio.produccion_anual,  ");
            sql.Append("  socio.disponible_export, ");
            sql.Append("  socio.periodo_cosecha, ");
            sql.Append("  socio.periodo_envio, ");
            sql.Append("  socio.variedad, ");
            sql.Append("  socio.tipo_cafe, ");
            sql.Append("  socio.cliente, ");
            sql.Append("  socio.altitud, ");
            sql.Append("  socio.temperatura_ambiente, ");
            sql.Append("  socio.precipitacion_anual, ");
            sql.Append("  socio.producto_certificado,   ");
            sql.Append("  socio.nombre_certificacion  ");
            sql.Append("  from mmt_comprador c, mmt_cafe f, mmt_producto p, mmt_membresia_match mem,");
            //socio
            sql.Append("  (  ");
            // Inline view of partners with their coffee records. The Oracle (+) outer joins keep
            // partners without certifications. A partner with several certification rows yields
            // one view row per certification, so it can appear more than once per product.
            sql.Append("     Select s.pk_socio, ");
            sql.Append("     f.fk_producto, ");
            sql.Append("     f.produccion_anual,  ");
            sql.Append("     f.disponible_export,         ");
            sql.Append("     f.periodo_cosecha, ");
            sql.Append("     f.periodo_envio, ");
            sql.Append("     f.variedad, ");
            sql.Append("     f.tipo_cafe, ");
            sql.Append("     f.cliente, ");
            sql.Append("     f.altitud, ");
            sql.Append("     f.temperatura_ambiente,");
            sql.Append("     f.precipitacion_anual,");
            sql.Append("     sc.producto_certificado,");
            // Alias c here is mmt_certificacion, separate from the outer c that names the buyer.
            sql.Append("     c.nombre_certificacion, ");
            sql.Append("     crm.nombre_comercial,");
            sql.Append("     s.fk_membresia");
            sql.Append("     from mmt_socio s, mmt_cafe f, mmt_socio_certificacion sc,");
            sql.Append("          mmt_certificacion c,mmt_socio_crm crm  ");

            sql.Append("     where s.pk_socio = f.fk_perfil  ");
            sql.Append("     And s.pk_socio = sc.fk_socio (+)  ");
            sql.Append("     And sc.fk_certificacion = c.pk_certificacion (+)  ");
            sql.Append("     And s.nit = crm.nit  ");
            sql.Append("  ) socio  ");
            //socio
            sql.Append("  where c.pk_comprador = :idComprador ");
            // The buyer's own coffee records supply the products that partners are matched on.
            sql.Append("  And c.pk_comprador = f.fk_perfil  ");
            sql.Append("  And f.fk_producto = p.pk_producto  ");
            sql.Append("  And p.pk_producto = socio.fk_producto  ");
            // Unlike in the craft search, this country filter is not optional.
            sql.Append("  And exists (   ");
            sql.Append("      select 1 from mmt_socio_mercado_contactar sm");
            sql.Append("      where sm.pk_socio = socio.pk_socio  ");
            sql.Append("      And sm.pk_pais = c.fk_pais) ");
            // Only pairs whose partner and buyer memberships are linked in mmt_membresia_match are
            // returned.
            sql.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            sql.Append(" And mem.id_membresia_comprador = c.fk_membresia");
            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).AddParameter(":idComprador", DbType.Int32, pIdPerfil).ExecuteReader())
            {
                while (dr.Read())
                {
                    temMatch = new MatchCafe();
                    // Positions 0-12 follow the SELECT list: product id and name, partner name,
                    // then the ten coffee fields in order.
                    temMatch.IdProducto = int.Parse(dr.GetValue(0).ToString());
                    temMatch.NombreProducto = dr.GetValue(1).ToString();
                    temMatch.Empresa = dr.GetValue(2).ToString();
                    temMatch.ProduccionAnual = int.Parse(dr.GetValue(3).ToString());
                    temMatch.DisponibleExportacion = dr.GetValue(4).ToString();
                    temMatch.PeriodoCosecha = dr.GetValue(5).ToString();
                    temMatch.PeriodoEnvio = dr.GetValue(6).ToString();
                    temMatch.Variedades = dr.GetValue(7).ToString();
                    temMatch.TipoCafe = dr.GetValue(8).ToString();
                    temMatch.Clientes = dr.GetValue(9).ToString();
                    temMatch.Altitud = dr.GetValue(10).ToString();
                    temMatch.TemperaturaAmbiente = dr.GetValue(11).ToString();
                    temMatch.PrecipitacionAnual = dr.GetValue(12).ToString();                              
                    temLista.Add(temMatch);
                }
            }

            return temLista;
        }

        /// <summary>
        /// The mirror search for a partner. pIdPerfil is the partner's pk_socio, and each row is a
        /// buyer's coffee record for one of the partner's products. Empresa holds the buyer's
        /// company name, and IdPerfil is left at 0.
        /// </summary>
        public static IEnumerable<MatchCafe> GetMatchSocios(int pIdPerfil)
        {
            List<MatchCafe> temLista = new List<MatchCafe>();
            MatchCafe temMatch = new MatchCafe();

            StringBuilder sql = new StringBuilder();
            sql.Append(" select  ");
            sql.Append("  p.pk_producto, ");
            sql.Append("  p.nombre Producto,  ");
            sql.Append("  compr.nombre_empresa comprador,     ");
            sql.Append("  compr.produccion_anual,  ");
            sql.Append("  compr.disponible_export,         ");
            sql.Append("  compr.periodo_cosecha, ");
            sql.Append("  compr.periodo_envio, ");
            sql.Append("  compr.variedad, ");
            sql.Append("  compr.tipo_cafe, ");
            sql.Append("  compr.cliente, ");
            sql.Append("  compr.altitud, ");
            sql.Append("  compr.temperatura_ambiente, ");
            sql.Append("  compr.precipitacion_anual ");
            sql.Append("  from mmt_socio s, mmt_cafe f, mmt_producto p, mmt_membresia_match mem,");
            sql.Append("  ( ");
            sql.Append("     select c.pk_comprador, ");
            sql.Append("     c.nombre_empresa, ");
            sql.Append("     f.fk_producto, ");
            sql.Append("     f.produccion_anual,  ");
            sql.Append("     f.disponible_export,         ");
            sql.Append("     f.periodo_cosecha, ");
            sql.Append("     f.periodo_envio, ");
            sql.Append("     f.variedad, ");
            sql.Append("     f.tipo_cafe, ");
            sql.Append("     f.cliente, ");
            sql.Append("     f.altitud, ");
            sql.Append("     f.temperatura_ambiente, ");
            sql.Append("     f.precipitacion_anual,        ");
            sql.Append("     c.fk_pais,");
            sql.Append("     c.fk_membresia");
            // Every buyer with a coffee record, carrying fk_pais and fk_membresia so the outer
            // query can filter by country and by membership.
            sql.Append("     from mmt_comprador c, mmt_cafe f ");
            sql.Append("     Where c.pk_comprador = f.fk_perfil ");
            sql.Append("  ) compr ");
            sql.Append("  where s.pk_socio = :idSocio ");
            // The partner's own coffee records fix which products are searched, so a partner with
            // none gets an empty list.
            sql.Append("  And s.pk_socio = f.fk_perfil ");
            sql.Append("  And f.fk_producto = p.pk_producto ");
            sql.Append("  And p.pk_producto = compr.fk_producto ");
            // Keeps a buyer only if the partner's own target-country list contains that buyer's
            // country; :idSocio appears here a second time, while only one parameter is added.
            sql.Append("  And exists ( ");
            sql.Append("      select 1 from mmt_socio_mercado_contactar sm  ");
            sql.Append("      where sm.pk_socio =  :idSocio ");
            sql.Append("      And sm.pk_pais = compr.fk_pais) ");
            sql.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            sql.Append(" And mem.id_membresia_socio = s.fk_membresia");
            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).AddParameter(":idSocio", DbType.Int32, pIdPerfil).ExecuteReader())
            {
                while (dr.Read())
                {
                    temMatch = new MatchCafe();
                    // Uses the same positional layout as the buyer-side reader, so the thirteen
                    // selected columns must keep this order.
                    temMatch.IdProducto = int.Parse(dr.GetValue(0).ToString());
                    temMatch.NombreProducto = dr.GetValue(1).ToString();
                    temMatch.Empresa = dr.GetValue(2).ToString();
                    temMatch.ProduccionAnual = int.Parse(dr.GetValue(3).ToString());
                    temMatch.DisponibleExportacion = dr.GetValue(4).ToString();
                    temMatch.PeriodoCosecha = dr.GetValue(5).ToString();
                    temMatch.PeriodoEnvio = dr.GetValue(6).ToString();
                    temMatch.Variedades = dr.GetValue(7).ToString();
                    temMatch.TipoCafe = dr.GetValue(8).ToString();
                    temMatch.Clientes = dr.GetValue(9).ToString();
                    temMatch.Altitud = dr.GetValue(10).ToString();
                    temMatch.TemperaturaAmbiente = dr.GetValue(11).ToString();
                    temMatch.PrecipitacionAnual = dr.GetValue(12).ToString();                    
                    temLista.Add(temMatch);
                }
            }

            return temLista;
        }
    }
}
