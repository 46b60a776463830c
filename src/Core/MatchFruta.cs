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
            List<MatchFruta> lstMatch = new List<MatchFruta>();
            MatchFruta match = new MatchFruta();

            StringBuilder listCertificaciones = new StringBuilder();

            listCertificaciones.Append(" select ");
            listCertificaciones.Append("  p.pk_producto, ");
            listCertificaciones.Append("  p.nombre Producto,   ");
            listCertificaciones.Append("  socio.nombre_comercial Socio,");
            listCertificaciones.Append("  socio.estacionalidad,");
            listCertificaciones.Append("  socio.fresco, ");
            listCertificaciones.Append("  socio.corte_fresco, ");
            listCertificaciones.Append("  socio.listo_comer, ");
            listCertificaciones.Append("  socio.pre_empacado, ");
            listCertificaciones.Append("  socio.empacado, ");
            listCertificaciones.Append("  socio.congelados, ");
            listCertificaciones.Append("  socio.preservados_enlatados,   ");
            listCertificaciones.Append("  socio.organico,   ");
            listCertificaciones.Append("  socio.pk_socio,");
            //Certificaciones del comprador
            listCertificaciones.Append("        (SELECT COUNT (1) ");
            listCertificaciones.Append("           FROM mmt_comprador_certificacion cc ");
            listCertificaciones.Append(string.Format("          WHERE cc.fk_comprador = {0} AND cc.estado_registro = 'A') ", pIdPerfil));
            listCertificaciones.Append("           AS CertificacionesComprador, ");
            //Cantidad de Certificaciones del comprador cumplidas por el socio
            listCertificaciones.Append("        (SELECT COUNT (1) ");
            listCertificaciones.Append("           FROM mmt_comprador_certificacion cc, mmt_socio_certificacion sc ");
            listCertificaciones.Append(string.Format("          WHERE     cc.fk_comprador = {0}", pIdPerfil));
            listCertificaciones.Append("                AND cc.estado_registro = 'A' ");
            listCertificaciones.Append("                AND cc.fk_certificacion = sc.fk_certificacion ");
            listCertificaciones.Append("                AND sc.estado_registro = 'A' ");
            listCertificaciones.Append("                AND sc.fk_socio = socio.pk_socio) ");
            listCertificaciones.Append("           CertificacionesCumplidas ");

            listCertificaciones.Append("  from mmt_comprador c, mmt_fruta f, mmt_producto p, mmt_membresia_match mem,");
            listCertificaciones.Append("  (  ");
            listCertificaciones.Append("     Select s.pk_socio, ");
            listCertificaciones.Append("     f.fk_producto, ");
            listCertificaciones.Append("     f.estacionalidad, ");
            listCertificaciones.Append("     f.fresco, ");
            listCertificaciones.Append("     f.corte_fresco, ");
            listCertificaciones.Append("     f.listo_comer,  ");
            listCertificaciones.Append("     f.pre_empacado, ");
            listCertificaciones.Append("     f.empacado,  ");
            listCertificaciones.Append("     f.congelados,  ");
            listCertificaciones.Append("     f.preservados_enlatados,");
            listCertificaciones.Append("     crm.nombre_comercial,");
            listCertificaciones.Append("     s.fk_membresia,");
            listCertificaciones.Append("     f.organico");
            listCertificaciones.Append("     from mmt_socio s, mmt_fruta f,");
            listCertificaciones.Append("          mmt_socio_crm crm  ");
            listCertificaciones.Append("     where s.estado = 'A'");
            listCertificaciones.Append("     And s.pk_socio = f.fk_perfil  ");
            listCertificaciones.Append("     And f.estado_registro = 'A'");
            listCertificaciones.Append("     And s.nit = crm.nit  ");
            listCertificaciones.Append("  ) socio  ");
            listCertificaciones.Append("  Where c.pk_comprador = :idComprador ");
            listCertificaciones.Append("  And c.estado =  'A' ");
            listCertificaciones.Append("  And c.pk_comprador = f.fk_perfil  ");
            listCertificaciones.Append("  And f.estado_registro = 'A'");
            listCertificaciones.Append("  And f.fk_producto = p.pk_producto  ");
            listCertificaciones.Append("  And p.estado_registro = 'A'");
            listCertificaciones.Append("  And p.pk_producto = socio.fk_producto  ");
            
            if (matchPorPais)
            {
                listCertificaciones.Append("  And exists (   ");
                listCertificaciones.Append("      select 1 from mmt_socio_mercado_contactar sm");
                listCertificaciones.Append("      where sm.pk_socio = socio.pk_socio");
                listCertificaciones.Append("      And sm.pk_pais = c.fk_pais) ");
            }

            listCertificaciones.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            listCertificaciones.Append(" And mem.id_membresia_comprador = c.fk_membresia");

            using (IDataReader DR = (DBCommand.SqlCommand(listCertificaciones.ToString()).AddParameter(":idComprador", DbType.Int32, pIdPerfil).ExecuteReader()))
            {
                while (DR.Read())
                {
                    match = new MatchFruta();
                    match.IdProducto = int.Parse(DR.GetValue(0).ToString());
                    match.NombreProducto = DR.GetValue(1).ToString();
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
                    match.IdPerfil = int.Parse(DR.GetValue(12).ToString());
                    match.CantidadCertificaciones = int.Parse(DR.GetValue(13).ToString());
                    match.CantidadCertCoincidentes = int.Parse(DR.GetValue(14).ToString());
                    lstMatch.Add(match);
                }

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

            StringBuilder listCertificaciones = new StringBuilder();

            listCertificaciones.Append(" select  ");
            listCertificaciones.Append("  p.pk_producto, ");
            listCertificaciones.Append("  p.nombre Producto,");
            listCertificaciones.Append("  compr.nombre_empresa,");
            listCertificaciones.Append("  compr.estacionalidad,");
            listCertificaciones.Append("  compr.fresco, ");
            listCertificaciones.Append("  compr.corte_fresco, ");
            listCertificaciones.Append("  compr.listo_comer, ");
            listCertificaciones.Append("  compr.pre_empacado, ");
            listCertificaciones.Append("  compr.empacado, ");
            listCertificaciones.Append("  compr.congelados, ");
            listCertificaciones.Append("  compr.preservados_enlatados, ");
            listCertificaciones.Append("  compr.organico, ");
            listCertificaciones.Append("  compr.pk_comprador,");
            //Certificaciones del comprador
            listCertificaciones.Append("        (SELECT COUNT (1) ");
            listCertificaciones.Append("           FROM mmt_comprador_certificacion cc ");
            listCertificaciones.Append("          WHERE     cc.fk_comprador = compr.pk_comprador ");
            listCertificaciones.Append("                AND cc.estado_registro = 'A') ");
            listCertificaciones.Append("           AS CertificacionesComprador, ");
            //Cantidad de Certificaciones del comprador cumplidas por el socio
            listCertificaciones.Append("        (SELECT COUNT (1) ");
            listCertificaciones.Append("           FROM mmt_socio_certificacion sc, mmt_comprador_certificacion cc ");
            listCertificaciones.Append(string.Format("          WHERE     sc.fk_socio = {0}", pIdPerfil));
            listCertificaciones.Append("                AND sc.estado_registro = 'A' ");
            listCertificaciones.Append("                AND sc.fk_certificacion = cc.fk_certificacion ");
            listCertificaciones.Append("                AND cc.fk_comprador = compr.pk_comprador ");
            listCertificaciones.Append("                AND cc.estado_registro = 'A') ");
            listCertificaciones.Append("           CertificacionesCumplidas ");

            listCertificaciones.Append("  from mmt_socio s, mmt_fruta f, mmt_producto p, mmt_membresia_match mem,");
            listCertificaciones.Append("  ( ");
            listCertificaciones.Append("     select c.pk_comprador, ");
            listCertificaciones.Append("     pa.descripcion || ' - ' || c.nombre_empresa nombre_empresa,");
            listCertificaciones.Append("     f.fk_producto, ");
            listCertificaciones.Append("     f.estacionalidad, ");
            listCertificaciones.Append("     f.fresco, ");
            listCertificaciones.Append("     f.corte_fresco, ");
            listCertificaciones.Append("     f.listo_comer,  ");
            listCertificaciones.Append("     f.pre_empacado, ");
            listCertificaciones.Append("     f.empacado,  ");
            listCertificaciones.Append("     f.congelados,  ");
            listCertificaciones.Append("     f.preservados_enlatados,   ");
            listCertificaciones.Append("     c.fk_pais,");
            listCertificaciones.Append("     c.fk_membresia,");
            listCertificaciones.Append("     f.organico");
            listCertificaciones.Append("     from mmt_comprador c, mmt_fruta f, mmt_pais pa");
            listCertificaciones.Append("     where c.estado = 'A' ");
            listCertificaciones.Append("     And c.pk_comprador = f.fk_perfil ");
            listCertificaciones.Append("     And f.estado_registro = 'A'");
            listCertificaciones.Append("     And c.fk_pais = pa.pais");
            listCertificaciones.Append("  ) compr ");

            listCertificaciones.Append("  where s.pk_socio = :idSocio ");
            listCertificaciones.Append("  And s.estado = 'A'");
            listCertificaciones.Append("  And s.pk_socio = f.fk_perfil ");
            listCertificaciones.Append("  And f.estado_registro = 'A'");
            listCertificaciones.Append("  And f.fk_producto = p.pk_producto ");
            listCertificaciones.Append("  And p.estado_registro = 'A'");
            listCertificaciones.Append("  And p.pk_producto = compr.fk_producto");
            
            if (matchPorPais)
            {
                listCertificaciones.Append("  And exists ( ");
                listCertificaciones.Append("      select 1 from mmt_socio_mercado_contactar sm");
                listCertificaciones.Append("      where sm.pk_socio =  :idSocio ");
                listCertificaciones.Append("      And sm.pk_pais = compr.fk_pais) ");
            }

            listCertificaciones.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            listCertificaciones.Append(" And mem.id_membresia_socio = s.fk_membresia");

            using (IDataReader DR = (DBCommand.SqlCommand(listCertificaciones.ToString()).AddParameter(":idSocio", DbType.Int32, pIdPerfil).ExecuteReader()))
            {
                while (DR.Read())
                {
                    match = new MatchFruta();
                    match.IdProducto = int.Parse(DR.GetValue(0).ToString());
                    match.NombreProducto = DR.GetValue(1).ToString();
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
                    match.IdPerfil = int.Parse(DR.GetValue(12).ToString());
                    match.CantidadCertificaciones = int.Parse(DR.GetValue(13).ToString());
                    match.CantidadCertCoincidentes = int.Parse(DR.GetValue(14).ToString());
                    lstMatch.Add(match);
                }

                return lstMatch;
            }         
        }
    }
}
