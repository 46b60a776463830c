namespace Connecting.Core
{
    /// <summary>
    /// Clase generica de match de socios
    /// </summary>
    abstract class MatchSocios
    {
        /// <summary>
        /// IdProducto
        /// </summary>
        public int IdProducto { get; set; }

        /// <summary>
        /// NombreProducto
        /// </summary>
        public string NombreProducto { get; set; }

        /// <summary>
        /// Comprador
        /// </summary>
        public string Comprador { get; set; }

        /// <summary>
        /// Cantidad
        /// </summary>
        public int Cantidad { get; set; }

        /// <summary>
        /// FrecuenciaDespacho
        /// </summary>
        public string FrecuenciaDespacho { get; set; }

        /// <summary>
        /// ProductoCertificadoRequerido
        /// </summary>
        public string ProductoCertificadoRequerido { get; set; }

        /// <summary>
        /// Certificacion
        /// </summary>
        public string Certificacion { get; set; }
    }
}
