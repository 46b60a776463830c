/*
 * Sends each kind of mail through EnviarCorreo to an in-process netDumbster SMTP server on a
 * loopback port, and parses what arrives with MimeKit. Each test instance starts its own server
 * and two empty temp folders, and the constructor points the configuration row at them. Dispose
 * stops the server and deletes the folders. Enviar clears the inbox before each send, so exactly
 * one message is inspected each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MimeKit;
using netDumbster.smtp;
using Xunit;

namespace Connecting.Core.Tests
{
    [Collection("db")]
    public class CorreoTests : IDisposable
    {
        /// <summary>
        /// The random port is read back from Configuration.Port when the configuration row is
        /// written.
        /// </summary>
        private readonly SimpleSmtpServer _smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
        /// <summary>
        /// The header and footer image folders start empty, so the images are absent until a test
        /// writes the files.
        /// </summary>
        private readonly string _encabezado = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly string _pie = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public CorreoTests(BaseDatos db)
        {
            // The row is rewritten in every constructor, so each test starts from the same server,
            // sender and image paths. The sender is later expected as the From address.
            db.Sql("UPDATE mmt_configuracion SET smtp_server = '127.0.0.1:" + _smtp.Configuration.Port + "', mail_from = 'app@connecting.test',"
                + " mail_from_password = '', url_aplicacion = 'http://app.test', path_encabezado_correo = '" + _encabezado + "', path_pie_correo = '" + _pie + "'");
        }

        public void Dispose()
        {
            _smtp.Dispose();
            Directory.Delete(_encabezado, true);
            Directory.Delete(_pie, true);
        }

        /// <summary>
        /// Picks the Enviar overload from the optional arguments. A user name selects
        /// Enviar(usuario, clave), otherwise a clave alone selects Enviar(clave), otherwise the
        /// plain Enviar() is used.
        /// </summary>
        private (SmtpMessage smtp, MimeMessage mime) Enviar(TipoCorreoEnviar tipo, string lista = "socio@mail.test",
            Lenguaje lenguaje = Lenguaje.Espaniol, string usuario = "", string clave = "")
        {
            _smtp.ClearReceivedEmail();
            var correo = new EnviarCorreo(new ConfiguracionApp())
            {
                ListaCorreos = lista, TipoCorreo = tipo, LenguajeMensaje = lenguaje, NombreImagenEncabezaddo = "Encabezado.jpg",
                NombreRol = "Socio", NombrePerfil = "Cafetalera del Sur"
            };
            if (usuario != "") correo.Enviar(usuario, clave);
            else if (clave != "") correo.Enviar(clave);
            else correo.Enviar();
            // Single fails unless exactly one message arrived. Its raw text is then parsed as MIME
            // so the HTML body and parts can be checked.
            var smtp = Assert.Single(_smtp.ReceivedEmail);
            return (smtp, MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(smtp.Data))));
        }

        private string Cuerpo(TipoCorreoEnviar tipo, Lenguaje lenguaje = Lenguaje.Espaniol, string usuario = "", string clave = "")
        {
            return Enviar(tipo, lenguaje: lenguaje, usuario: usuario, clave: clave).mime.HtmlBody;
        }

        [Fact]
        public void EnviarSendsTheMailThroughTheConfiguredServer()
        {
            var (smtp, mime) = Enviar(TipoCorreoEnviar.Autorizacion);

            Assert.Equal("app@connecting.test", smtp.FromAddress.ToString());
            Assert.Equal("Connecting Best Markets", mime.Subject);
            Assert.Contains("su perfil ha sido aprobado", mime.HtmlBody);
            Assert.Contains("Administración", mime.HtmlBody);
        }

        [Fact]
        public void EachKindCarriesItsOwnBody()
        {
            Assert.Contains("Gracias por inscribirse", Cuerpo(TipoCorreoEnviar.Inscripcion));

            // The temporary password and the url_aplicacion from configuration must both appear in
            // the body.
            var recuperar = Cuerpo(TipoCorreoEnviar.RecuperarClave, clave: "Tmp#4821");
            Assert.Contains("contraseña temporal para el acceso al sistema: Tmp#4821", recuperar);
            Assert.Contains("desde: http://app.test", recuperar);

            // NombreRol and NombrePerfil, set in Enviar, fill the notification text.
            Assert.Contains("el Socio<strong> - Cafetalera del Sur -</strong> ha sido inscrito", Cuerpo(TipoCorreoEnviar.NotificacionInscripcion));

            var usuario = Cuerpo(TipoCorreoEnviar.EnviarUsuario, usuario: "socio.nuevo", clave: "Cl4ve!");
            Assert.Contains("Usuario: socio.nuevo", usuario);
            Assert.Contains("Clave: Cl4ve!", usuario);
            Assert.Contains("<a href='http://app.test'>http://app.test</a>", usuario);
        }

        [Fact]
        public void InglesSendsTheEnglishText()
        {
            Assert.Contains("your profile has been approved", Cuerpo(TipoCorreoEnviar.Autorizacion, Lenguaje.Ingles));

            var inscripcion = Cuerpo(TipoCorreoEnviar.Inscripcion, Lenguaje.Ingles);
            Assert.Contains("Thank you for signing up", inscripcion);
            Assert.Contains("Administration", inscripcion);

            var usuario = Cuerpo(TipoCorreoEnviar.EnviarUsuario, Lenguaje.Ingles, "buyer.one", "Pw9!");
            Assert.Contains("User: buyer.one", usuario);
            Assert.Contains("Password: Pw9!", usuario);
            // The English body must carry no Spanish label.
            Assert.DoesNotContain("Clave", usuario);
        }

        [Fact]
        public void HeaderAndFooterTravelAsLinkedResourcesOnlyWhenTheirFilesExist()
        {
            var sinImagenes = Enviar(TipoCorreoEnviar.Inscripcion).mime;
            Assert.Contains("Gracias por inscribirse", sinImagenes.HtmlBody);
            // With the folders empty, the mail is still sent but no image part is attached.
            Assert.DoesNotContain(sinImagenes.BodyParts, p => p.ContentType.IsMimeType("image", "jpeg"));

            // The file names must match NombreImagenEncabezaddo and "PieCorreos.jpg". Their
            // contents are plain text, checked only for passing through unchanged.
            File.WriteAllText(Path.Combine(_encabezado, "Encabezado.jpg"), "cabeza");
            File.WriteAllText(Path.Combine(_pie, "PieCorreos.jpg"), "pie");
            var imagenes = Enviar(TipoCorreoEnviar.Inscripcion).mime.BodyParts.OfType<MimePart>().Where(p => p.ContentType.IsMimeType("image", "jpeg"))
                .ToDictionary(p => p.ContentId, p => new StreamReader(p.Content.Open()).ReadToEnd());

            // The parts are keyed by Content-Id: the header travels as "encabezado" and the footer
            // as "pie".
            Assert.Equal(new[] { "encabezado", "pie" }, imagenes.Keys.OrderBy(k => k));
            Assert.Equal("cabeza", imagenes["encabezado"]);
            Assert.Equal("pie", imagenes["pie"]);
        }

        [Fact]
        public void ACommaListReachesEveryAddressAndALoneOneLosesTheAddedDot()
        {
            // A comma-separated list is split into one recipient per address.
            var lista = Enviar(TipoCorreoEnviar.NotificacionInscripcion, "admin1@mail.test,admin2@mail.test").smtp;
            Assert.Equal(new[] { "admin1@mail.test", "admin2@mail.test" }, lista.ToAddresses.Select(a => a.ToString()).OrderBy(a => a));

            var sola = Enviar(TipoCorreoEnviar.Autorizacion, "socio.solo@mail.test").smtp;
            // For a single address the To header must equal it exactly, with nothing appended
            // after it.
            Assert.Equal("socio.solo@mail.test", sola.Headers["To"]);
        }
    }
}
