/*
 * Plain data holder for a buyer-side match row: product, partner, quantity, dispatch frequency and
 * certification text, with no behaviour.
 */
using SIE.DataAccess;

namespace Connecting.Core
{
    public class MatchCompradores
    {
        public int IdProducto { get; set; }
        public string NombreProducto { get; set; }
        public string Socio { get; set; }
        public int Cantidad { get; set; }
        public string FrecuenciaDespacho { get; set; }
        public string ProductoCertificado { get; set; }
        public string Certificacion { get; set; }
    }
}
