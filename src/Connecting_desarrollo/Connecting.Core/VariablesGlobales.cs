/*
 * Declares integer-backed enumerations for profile roles, language, product form kinds, outgoing
 * mail kinds and match kinds.
 */
using SIE.DataAccess;


namespace Connecting.Core
{
    /// <summary>
    /// The numbering starts at 1, so a default or unset value of 0 matches no named member here.
    /// </summary>
    public enum TipoPerfil : int
    {
        Administrador = 1,
        Socio = 2,
        Comprador = 3
    }

    public enum Lenguaje: int
    {
        Espaniol = 1,
        Ingles = 2
    }

    public enum FormularioProducto: int
    {
        /// <summary>
        /// As 0, this is the value an unassigned FormularioProducto field holds.
        /// </summary>
        Ninguno = 0,
        Manufactura = 1,
        Agricola = 2,
        Ornamental = 3,
        Mueble = 4,
        Cafe = 5,
        Artesania = 6
    }

    public enum TipoCorreoEnviar : int
    {
        Autorizacion = 1,
        Inscripcion = 2,
        RecuperarClave = 3,
        NotificacionInscripcion = 4,
        EnviarUsuario = 5
    }

    public enum MatchTipo : int
    {
        /// <summary>
        /// These values 1 to 6 match FormularioProducto's numbers, except that 2 is named Fruta
        /// here.
        /// </summary>
        Manufactura = 1,
        Fruta = 2,
        Ornamental = 3,
        Mueble = 4,
        Cafe = 5,
        Artesania = 6
    }
}
