/*
 * Finds furniture-product matches between buyers and members in both directions, returning one
 * MatchMueble per matched row. GetMatchCompradores starts from a buyer id and lists members with
 * an active furniture row for the same active product. GetMatchSocios starts from a member id and
 * lists buyers. Both build a SQL string, optionally narrow it by the member's target countries,
 * and require the two memberships to be paired in mmt_membresia_match. Both then bind the profile
 * id and read each row by column position into style, material, finish, volume, frequency and two
 * certification counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using SIE.DataAccess;

namespace Connecting.Core
{
    /// <summary>
    /// Seccion < Mueble >
    /// </summary>
    public class MatchMueble : Match
    {
        /// <summary>
        /// Estilo Clasico
        /// </summary>
        public string EstiloClasico { get; set; }

        /// <summary>
        /// Estilo Contemporáneo
        /// </summary>
        public string EstiloContemporaneo { get; set; }

        /// <summary>
        /// Estilo Rustico
        /// </summary>
        public string EstiloRustico { get; set; }

        /// <summary>
        /// Material madera maciza
        /// </summary>
        public string MaterialMaderaSolida { get; set; }

        /// <summary>
        /// Material aglomerado
        /// </summary>
        public string MaterialAglomerado { get; set; }

        /// <summary>
        /// Material Bambu
        /// </summary>
        public string MaterialBambu { get; set; }

        /// <summary>
        /// Material Teka
        /// </summary>
        public string MaterialTeka { get; set; }

        /// <summary>
        /// Material Fibra Natural
        /// </summary>
        public string MaterialFibraNatural { get; set; }

        /// <summary>
        /// Material Hierro
        /// </summary>
        public string MaterialHierro { get; set; }

        /// <summary>
        /// Material Sintetico
        /// </summary>
        public string MaterialSintetico { get; set; }

        /// <summary>
        /// Material Otro
        /// </summary>
        public string MaterialOtro { get; set; }

        /// <summary>
        /// Acabado Alto
        /// </summary>
        public string AcabadoAlto { get; set; }

        /// <summary>
        /// Acabado Intermedio
        /// </summary>
        public string AcabadoIntermedio { get; set; }

        /// <summary>
        /// Acabado Medio
        /// </summary>
        public string AcabadoMedio { get; set; }

        /// <summary>
        /// Acabado Sencillo
        /// </summary>
        public string AcabadoSencillo { get; set; }

        /// <summary>
        /// Volumen
        /// </summary>
        public string Volumen { get; set; }

        /// <summary>
        /// Frecuencia
        /// </summary>
        public string Frecuencia { get; set; }

        /// <summary>
        /// Consulta de match de compradores para mueble
        /// </summary>
        /// <param name="pIdPerfil">Id Perfil</param>
        /// <param name="matchPorPais">True:si desea match por pais, False: si no se desea</param>
        /// <returns>Datos.</returns>
        public static IEnumerable<MatchMueble> GetMatchCompradores(int pIdPerfil, bool matchPorPais)
        {
            // tp gathers one object per result row; x is replaced by a new instance for every row
            // read.
            var tp = new List<MatchMueble>();
            var x = new MatchMueble();
            var consulta = new StringBuilder();

            // The reader below reads columns 0 to 19 by position. Adding, removing or reordering a
            // column here means shifting every GetValue index.
            consulta.Append(" select ");
            consulta.Append("  p.pk_producto, ");
            consulta.Append("  p.nombre Producto,   ");
            consulta.Append("  socio.nombre_comercial Socio,      ");
            // Volume, frequency, style, material and finish are taken from the member's furniture
            // row in the socio subquery, so each result describes what the matched member offers.
            consulta.Append("  socio.volumen,  ");
            consulta.Append("  socio.frecuencia, ");

            consulta.Append("  socio.estilo_clasico, ");
            consulta.Append("  socio.estilo_contemporaneo, ");
            consulta.Append("  socio.estilo_rustico, ");

            consulta.Append("  socio.madera_solida, ");
            consulta.Append("  socio.aglomerado, ");
            consulta.Append("  socio.bambu, ");
            consulta.Append("  socio.teka, ");
            consulta.Append("  socio.fibra_natural, ");
            consulta.Append("  socio.otro, ");

            consulta.Append("  socio.acabado_alto, ");
            consulta.Append("  socio.acabado_intermedio, ");
            consulta.Append("  socio.acabado_medio, ");
            consulta.Append("  socio.acabado_sencillo,   ");

            // CertificacionesComprador counts the buyer's active certifications. It depends only
            // on pIdPerfil, so it is the same on every row of one call.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_comprador_certificacion cc ");
            consulta.Append(string.Format("          WHERE cc.fk_comprador = {0} AND cc.estado_registro = 'A') ", pIdPerfil));
            consulta.Append("           AS CertificacionesComprador, ");

            // CertificacionesCumplidas counts the buyer's active certifications that this member
            // also holds actively. For example, if the buyer holds A, B and C and the member holds
            // B, C and D, the two columns read 3 and 2.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_comprador_certificacion cc, mmt_socio_certificacion sc ");
            // pIdPerfil is formatted into the text here, while the main filter binds the same
            // value as :idComprador. Both stand for the same buyer id.
            consulta.Append(string.Format("          WHERE     cc.fk_comprador = {0}", pIdPerfil));
            consulta.Append("                AND cc.estado_registro = 'A' ");
            consulta.Append("                AND cc.fk_certificacion = sc.fk_certificacion ");
            consulta.Append("                AND sc.estado_registro = 'A' ");
            consulta.Append("                AND sc.fk_socio = socio.pk_socio) ");
            consulta.Append("           CertificacionesCumplidas ");

            // These are comma joins whose conditions sit in the where clause. With no outer joins,
            // a row appears only when every condition finds a partner.
            consulta.Append("  from mmt_comprador c, mmt_mueble m, mmt_producto p,mmt_membresia_match mem,");

            // The socio subquery pairs each active member with each of its active furniture rows.
            // It takes the trade name from mmt_socio_crm by matching nit, so a member with no crm
            // row for its nit is left out.
            consulta.Append("  (  ");
            consulta.Append("     Select s.pk_socio, ");
            consulta.Append("     m.fk_producto, ");
            consulta.Append("     m.volumen,  ");
            consulta.Append("     m.frecuencia, ");

            consulta.Append("     m.estilo_clasico, ");
            consulta.Append("     m.estilo_contemporaneo, ");
            consulta.Append("     m.estilo_rustico, ");

            consulta.Append("     m.madera_solida, ");
            consulta.Append("     m.aglomerado, ");
            consulta.Append("     m.bambu, ");
            consulta.Append("     m.teka, ");
            consulta.Append("     m.fibra_natural, ");
            consulta.Append("     m.otro, ");

            consulta.Append("     m.acabado_alto, ");
            consulta.Append("     m.acabado_intermedio, ");
            consulta.Append("     m.acabado_medio, ");
            consulta.Append("     m.acabado_sencillo,  ");
            consulta.Append("     crm.nombre_comercial, ");
            consulta.Append("     s.fk_membresia");

            consulta.Append("     from mmt_socio s, mmt_mueble m, mmt_socio_crm crm  ");
            consulta.Append("     where s.estado = 'A'  ");
            consulta.Append("     And s.pk_socio = m.fk_perfil");
            consulta.Append("     And m.estado_registro = 'A'");
            consulta.Append("     And s.nit = crm.nit  ");
            consulta.Append("  ) socio  ");

            // The buyer must be active, and its own active furniture row picks the product. One
            // row comes back per combination of buyer row and member row on the same active
            // product, so duplicates on either side multiply the results.
            consulta.Append("  where c.pk_comprador = :idComprador ");
            consulta.Append("  And c.estado = 'A' ");
            consulta.Append("  And c.pk_comprador = m.fk_perfil  ");
            consulta.Append("  And m.estado_registro = 'A'");
            consulta.Append("  And m.fk_producto = p.pk_producto  ");
            consulta.Append("  And p.estado_registro = 'A'");
            consulta.Append("  And p.pk_producto = socio.fk_producto  ");
            // With matchPorPais, the member must list the buyer's country (c.fk_pais) in
            // mmt_socio_mercado_contactar. Without it, country plays no part in the match.
            if (matchPorPais)
            {
                consulta.Append("  And exists (   ");
                consulta.Append("      select 1 from mmt_socio_mercado_contactar sm       ");
                consulta.Append("      where sm.pk_socio = socio.pk_socio  ");
                consulta.Append("      And sm.pk_pais = c.fk_pais) ");
            }
            // The member's membership and the buyer's membership must appear together in one
            // mmt_membresia_match row. A pair missing from that table is not returned even when
            // both share the product.
            consulta.Append(" And socio.fk_membresia = mem.id_membresia_socio");
            consulta.Append(" And mem.id_membresia_comprador = c.fk_membresia");
				
            // The using block disposes the reader after the last row, or when reading throws.
            using (var read = DBCommand.SqlCommand(consulta.ToString())
                .AddParameter(":idComprador", DbType.Int32, pIdPerfil)
                .ExecuteReader())
            {
                while (read.Read())
                {
                    x = new MatchMueble();
                    x.IdProducto = int.Parse(read.GetValue(0).ToString()); // P.PK_PRODUCTO, 
                    x.NombreProducto = read.GetValue(1).ToString(); // P.NOMBRE,  
                    x.Empresa = read.GetValue(2).ToString(); // SOCIO.NOMBRE_COMERCIAL 
                    // Each value is turned into text with ToString, so numeric columns such as
                    // volume arrive as their text form.
                    x.Volumen = read.GetValue(3).ToString(); // SOCIO.VOLUMEN 
                    x.Frecuencia = read.GetValue(4).ToString(); // SOCIO.FRECUENCIA 

                    x.EstiloClasico = read.GetValue(5).ToString(); // SOCIO.ESTILO_CLASICO
                    x.EstiloContemporaneo = read.GetValue(6).ToString(); // SOCIO.ESTILO_CONTEMPORANEO
                    x.EstiloRustico = read.GetValue(7).ToString(); // SOCIO.ESTILO_RUSTICO

                    x.MaterialMaderaSolida = read.GetValue(8).ToString(); // SOCIO.MADERA_SOLIDA
                    x.MaterialAglomerado = read.GetValue(9).ToString(); // SOCIO.AGLOMERADO 
                    x.MaterialBambu = read.GetValue(10).ToString(); // SOCIO.BAMBU
                    x.MaterialTeka = read.GetValue(11).ToString(); // SOCIO.TEKA
                    x.MaterialFibraNatural = read.GetValue(12).ToString(); // SOCIO.FIBRA_NATURAL
                    x.MaterialOtro = read.GetValue(13).ToString(); // SOCIO.OTRO

                    x.AcabadoAlto = read.GetValue(14).ToString(); // SOCIO.ACABADO_ALTO 
                    x.AcabadoIntermedio = read.GetValue(15).ToString(); // SOCIO.ACABADO_INTERMEDIO 
                    x.AcabadoMedio = read.GetValue(16).ToString(); // SOCIO.ACABADO_MEDIO 
                    x.AcabadoSencillo = read.GetValue(17).ToString(); // SOCIO.ACABADO_SENCILLO 

                    // COUNT returns a number for every row, so these two parses receive digits,
                    // for example 3 and 2 from the case above.
                    x.CantidadCertificaciones = int.Parse(read.GetValue(18).ToString()); // CERTIFICACIONES COMPRADOR 
                    x.CantidadCertCoincidentes = int.Parse(read.GetValue(19).ToString()); // CERTIFICACIONES CUMPLIDAS 
                    tp.Add(x);
                }
            }
            // When nothing matches, an empty list is returned rather than null.
            return tp;
        }

        /// <summary>
        /// Match socios mueble
        /// </summary>
        /// <param name="pIdPerfil">Id perfil</param>
        /// <param name="matchPorPais">True:si desea match por pais, False: si no se desea</param>
        /// <returns>Datos.</returns>
        public static IEnumerable<MatchMueble> GetMatchSocios(int pIdPerfil, bool matchPorPais)
        {
            var tp = new List<MatchMueble>();
            var x = new MatchMueble();
            var consulta = new StringBuilder();

            // Uses the same 20-column layout as GetMatchCompradores, so both methods fill
            // MatchMueble identically. Here the attribute columns come from the buyer's furniture
            // row in the compr subquery.
            consulta.Append(" select  "); 
            consulta.Append("  p.pk_producto, ");
            consulta.Append("  p.nombre Producto,  ");
            consulta.Append("  compr.nombre_empresa comprador,     ");
            consulta.Append("  compr.volumen,  ");
            consulta.Append("  compr.frecuencia, ");

            consulta.Append("  compr.estilo_clasico, ");
            consulta.Append("  compr.estilo_contemporaneo, ");
            consulta.Append("  compr.estilo_rustico, ");

            consulta.Append("  compr.madera_solida, ");
            consulta.Append("  compr.aglomerado, ");
            consulta.Append("  compr.bambu, ");
            consulta.Append("  compr.teka, ");
            consulta.Append("  compr.fibra_natural, ");
            consulta.Append("  compr.otro, ");

            consulta.Append("  compr.acabado_alto, ");
            consulta.Append("  compr.acabado_intermedio, ");
            consulta.Append("  compr.acabado_medio, ");
            consulta.Append("  compr.acabado_sencillo, ");

            // Counts the active certifications of each matched buyer, so unlike
            // GetMatchCompradores the value can differ from row to row.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_comprador_certificacion cc ");
            consulta.Append("          WHERE     cc.fk_comprador = compr.pk_comprador ");
            consulta.Append("                AND cc.estado_registro = 'A') ");
            consulta.Append("           AS CertificacionesComprador, ");

            // Counts certifications held actively by both the given member (pIdPerfil) and this
            // row's buyer. For example, member B, C, D and buyer A, B, C give 3 and 2 for the two
            // columns.
            consulta.Append("        (SELECT COUNT (1) ");
            consulta.Append("           FROM mmt_socio_certificacion sc, mmt_comprador_certificacion cc ");
            consulta.Append(string.Format("          WHERE     sc.fk_socio = {0}", pIdPerfil));
            consulta.Append("                AND sc.estado_registro = 'A' ");
            consulta.Append("                AND sc.fk_certificacion = cc.fk_certificacion ");
            consulta.Append("                AND cc.fk_comprador = compr.pk_comprador ");
            consulta.Append("                AND cc.estado_registro = 'A') ");
            consulta.Append("           CertificacionesCumplidas ");

            consulta.Append("  from mmt_socio s, mmt_mueble m, mmt_producto p, mmt_membresia_match mem,");

            // The compr subquery lists each active buyer with each active furniture row, its
            // country and its membership. The country is joined through c.fk_pais = pa.pais, so a
            // buyer whose country has no mmt_pais row drops out.
            consulta.Append("  ( ");
            consulta.Append("     select c.pk_comprador, ");
            // The company text is the country description, " - " and the buyer's company name, for
            // example "Country - Company".
            consulta.Append("     pa.descripcion || ' - ' || c.nombre_empresa nombre_empresa,");
            consulta.Append("     m.fk_producto, ");
            consulta.Append("     m.volumen,  ");
            consulta.Append("     m.frecuencia, ");

            consulta.Append("     m.estilo_clasico, ");
            consulta.Append("     m.estilo_contemporaneo, ");
            consulta.Append("     m.estilo_rustico, ");

            consulta.Append("     m.madera_solida, ");
            consulta.Append("     m.aglomerado, ");
            consulta.Append("     m.bambu, ");
            consulta.Append("     m.teka, ");
            consulta.Append("     m.fibra_natural, ");
            consulta.Append("     m.otro, ");

            consulta.Append("     m.acabado_alto, ");
            consulta.Append("     m.acabado_intermedio, ");
            consulta.Append("     m.acabado_medio, ");
            consulta.Append("     m.acabado_sencillo,");
            consulta.Append("     c.fk_membresia,");
            consulta.Append("     c.fk_pais");

            consulta.Append("     from mmt_comprador c, mmt_mueble m, mmt_pais pa ");
            consulta.Append("     Where c.estado = 'A' ");
            consulta.Append("     And c.pk_comprador = m.fk_perfil ");
            consulta.Append("     And m.estado_registro = 'A' ");
            consulta.Append("     And c.fk_pais = pa.pais");
            consulta.Append("  ) compr ");
            // The member must be active and must have an active furniture row for the same active
            // product as the buyer.
            consulta.Append("  where s.pk_socio = :idSocio ");
            consulta.Append("  And s.estado = 'A' ");
            consulta.Append("  And s.pk_socio = m.fk_perfil ");
            consulta.Append("  And m.estado_registro = 'A' ");
            consulta.Append("  And m.fk_producto = p.pk_producto ");
            consulta.Append("  And p.estado_registro = 'A' ");
            consulta.Append("  And p.pk_producto = compr.fk_producto ");
            if (matchPorPais)
            {
                // The :idSocio placeholder appears again inside this EXISTS clause. The buyer's
                // country must be among the countries this member lists to contact.
                consulta.Append("  And exists ( ");
                consulta.Append("      select 1 from mmt_socio_mercado_contactar sm  ");
                consulta.Append("      where sm.pk_socio =  :idSocio ");
                consulta.Append("      And sm.pk_pais = compr.fk_pais) ");
            }
            // The pairing runs the same way as in GetMatchCompradores: buyer membership in
            // id_membresia_comprador, member membership in id_membresia_socio.
            consulta.Append(" And compr.fk_membresia = mem.id_membresia_comprador");
            consulta.Append(" And mem.id_membresia_socio = s.fk_membresia");

            using (var read = DBCommand.SqlCommand(consulta.ToString())
                .AddParameter(":idSocio", DbType.Int32, pIdPerfil)
                .ExecuteReader())
            {
                while (read.Read())
                {
                    x = new MatchMueble();
                    x.IdProducto = int.Parse(read.GetValue(0).ToString()); // P.PK_PRODUCTO, 
                    x.NombreProducto = read.GetValue(1).ToString(); // P.NOMBRE,  
                    // Empresa receives the combined "country - company" text built in the
                    // subquery, not the bare company name.
                    x.Empresa = read.GetValue(2).ToString(); // COMPR.NOMBRE_EMPRESA 
                    x.Volumen = read.GetValue(3).ToString(); // COMPR.VOLUMEN 
                    x.Frecuencia = read.GetValue(4).ToString(); // COMPR.FRECUENCIA 

                    x.EstiloClasico = read.GetValue(5).ToString(); // COMPR.ESTILO_CLASICO
                    x.EstiloContemporaneo = read.GetValue(6).ToString(); // COMPR.ESTILO_CONTEMPORANEO
                    x.EstiloRustico = read.GetValue(7).ToString(); // COMPR.ESTILO_RUSTICO

                    x.MaterialMaderaSolida = read.GetValue(8).ToString(); // COMPR.MADERA_SOLIDA
                    x.MaterialAglomerado = read.GetValue(9).ToString(); // COMPR.AGLOMERADO 
                    x.MaterialBambu = read.GetValue(10).ToString(); // COMPR.BAMBU
                    x.MaterialTeka = read.GetValue(11).ToString(); // COMPR.TEKA
                    x.MaterialFibraNatural = read.GetValue(12).ToString(); // COMPR.FIBRA_NATURAL
                    x.MaterialOtro = read.GetValue(13).ToString(); // COMPR.OTRO

                    x.AcabadoAlto = read.GetValue(14).ToString(); // COMPR.ACABADO_ALTO 
                    x.AcabadoIntermedio = read.GetValue(15).ToString(); // COMPR.ACABADO_INTERMEDIO 
                    x.AcabadoMedio = read.GetValue(16).ToString(); // COMPR.ACABADO_MEDIO 
                    x.AcabadoSencillo = read.GetValue(17).ToString(); // COMPR.ACABADO_SENCILLO 
                    // These two counts sit in the last two select positions, after the 18 text and
                    // key columns.
                    x.CantidadCertificaciones = int.Parse(read.GetValue(18).ToString()); // CERTIFICACIONES COMPRADOR 
                    x.CantidadCertCoincidentes = int.Parse(read.GetValue(19).ToString()); // CERTIFICACIONES CUMPLIDAS 

                    tp.Add(x);
                }
            }
            // When no buyer matches, an empty list is returned rather than null.
            return tp;
        }
    }
}
