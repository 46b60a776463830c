/*
 * Checks that ConfiguracionApp reads the configuration row, joins the mails of role-1 users and
 * names each form by language. The first test rewrites the row by SQL before reading it.
 */
using System.Linq;
using Xunit;

namespace Connecting.Core.Tests
{
    [Collection("db")]
    public class ConfiguracionTests
    {
        private readonly BaseDatos _db;

        public ConfiguracionTests(BaseDatos db)
        {
            _db = db;
        }

        [Fact]
        public void AfterInitDataBaseTheConfigurationRowIsRead()
        {
            // With no WHERE clause, every configuration row gets these values before the class
            // reads them.
            _db.Sql("UPDATE mmt_configuracion SET dias_vencimiento_clave = 45, smtp_server = 'smtp.local:2525',"
                + " mail_from = 'app@connecting.test', match_por_pais = 'S', url_aplicacion = 'http://app.test'");

            // The columns map to differently named properties: smtp_server to MailServer and
            // mail_from to MailUser.
            var config = new ConfiguracionApp(new SegUsuario("admin"));

            Assert.Equal(45, config.DiasVencimientoClave);
            Assert.Equal("smtp.local:2525", config.MailServer);
            Assert.Equal("app@connecting.test", config.MailUser);
            Assert.Equal("S", config.MatchPorPais);
            Assert.Equal("http://app.test", config.UrlAplicacion);
            Assert.Equal(45, ConfiguracionApp.ObtenerDiasExpiracionClave());
            // Formularios must hold six entries, in the same id order as PerfilProducto.Obtener().
            Assert.Equal(6, config.Formularios.Count);
            Assert.Equal(PerfilProducto.Obtener().Select(p => p.IdPerfilProducto), config.Formularios.Select(p => p.IdPerfilProducto));
        }

        [Fact]
        public void ObtenerCorreoAdminJoinsTheMailsOfAdministratorsOnly()
        {
            // Creates two users with role 1 and one with role 2, and only role-1 mails may appear
            // in the comma-joined answer. Contains is used because other role-1 users may already
            // exist in the shared database.
            foreach (var (id, rol) in new[] { ("cfg.admin1", 1), ("cfg.admin2", 1), ("cfg.socio", 2) })
                new SegUsuario(id) { NombreUsuario = id, CorreoElectronico = id + "@mail.test", IdRol = rol }.CrearUsuario();

            var correos = ConfiguracionApp.ObtenerCorreoAdmin().Split(',');

            Assert.Contains("cfg.admin1@mail.test", correos);
            Assert.Contains("cfg.admin2@mail.test", correos);
            Assert.DoesNotContain("cfg.socio@mail.test", correos);
        }

        [Fact]
        public void ObtenerNombreFormularioAnswersInEachLanguage()
        {
            var config = new ConfiguracionApp(new SegUsuario());
            var cafe = PerfilProducto.Obtener().Single(p => p.IdPerfilProducto == (int)FormularioProducto.Cafe);

            // The query uses 5, the value of FormularioProducto.Cafe, and expects the Spanish or
            // English name depending on the language. An unknown id such as 99 answers an empty
            // string.
            Assert.Equal(cafe.NombrePerfilProducto, config.ObtenerNombreFormulario(5, Lenguaje.Espaniol));
            Assert.Equal(cafe.NombrePerfilProductoEng, config.ObtenerNombreFormulario(5, Lenguaje.Ingles));
            Assert.NotEqual(cafe.NombrePerfilProducto, cafe.NombrePerfilProductoEng);
            Assert.Equal("", config.ObtenerNombreFormulario(99, Lenguaje.Espaniol));
        }
    }
}
