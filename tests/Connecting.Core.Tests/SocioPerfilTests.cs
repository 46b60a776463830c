/*
 * xUnit tests that check the save, read and delete methods of the partner profile entities against
 * the shared database fixture. Each test instance reads an id from MmtSocio.ObtenerId into _socio
 * and writes all its rows under that id. Most tests follow the same path: insert, change a field,
 * update, read back through Obtener, then delete or void and confirm that Obtener no longer
 * returns the row. Helpers create the country rows that lookups join against, and the temporary
 * folders used by entities that write image files next to their database rows.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Connecting.Core.Tests
{
    /// <summary>
    /// Joining the xUnit collection "db" makes the shared BaseDatos fixture available to the
    /// constructor, and the tests run serially with the other classes in that collection.
    /// </summary>
    [Collection("db")]
    public class SocioPerfilTests
    {
        /// <summary>
        /// Used only for raw SQL inserts into catalog tables that these tests have no entity insert
        /// for.
        /// </summary>
        private readonly BaseDatos _db;
        /// <summary>
        /// xUnit builds a new instance for each test, so this initializer runs once per test.
        /// </summary>
        private readonly int _socio = MmtSocio.ObtenerId();

        public SocioPerfilTests(BaseDatos db)
        {
            _db = db;
        }

        /// <summary>
        /// Inserts a country row so that lookups can return its name. The id is "P", then the
        /// partner id, then the first two letters of the name, so partner 42 with "Chile" gives
        /// "P42Ch". A name shorter than two characters makes Substring throw.
        /// </summary>
        private string Pais(string nombre)
        {
            var pais = new MmtPais { IdPais = "P" + _socio + nombre.Substring(0, 2), NombrePais = nombre };
            pais.Insertar();
            return pais.IdPais;
        }

        /// <summary>Carpeta nueva para los archivos de imagen; el codigo escribe en PathBase + ruta con '\'.</summary>
        private static string Carpeta()
        {
            // The trailing slash lets the entity append its relative path directly after the
            // folder. The folder itself is not created here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
        }

        [Fact]
        public void SocioCorporacionRoundTrip()
        {
            // Beta is inserted before Alfa, so the expected order Alfa, Gama in the assert relies
            // on Obtener sorting by name rather than by insertion.
            var b = new SocioCorporacion { IdSocio = _socio, NombreCorporacion = "Beta" };
            var a = new SocioCorporacion { IdSocio = _socio, NombreCorporacion = "Alfa" };
            b.Insertar();
            a.Insertar();
            b.NombreCorporacion = "Gama";
            b.Actualizar();
            Assert.Equal(new[] { "Alfa", "Gama" }, SocioCorporacion.Obtener(_socio).Select(c => c.NombreCorporacion));

            // Voiding with a user name is enough to drop the row from Obtener, which leaves only
            // b.
            a.Anular("adm");
            Assert.Equal(b.IdSocioCorporacion, SocioCorporacion.Obtener(_socio).Single().IdSocioCorporacion);
        }

        [Fact]
        public void MmtSocioPaisExportaRoundTrip()
        {
            // Obtener returns the country's name as well as its id, so the country row has to
            // exist before the partner row points to it.
            var exporta = new MmtSocioPaisExporta { IdSocio = _socio, IdPais = Pais("Chile"), Producto = "Uva" };
            exporta.Insertar();
            exporta.Producto = "Pasas";
            exporta.Actualizar();

            var leido = MmtSocioPaisExporta.Obtener(_socio).Single();
            Assert.Equal(new[] { "Pasas", "Chile", exporta.IdPais }, new[] { leido.Producto, leido.NombrePais, leido.IdPais });

            // This entity is removed with Borrar, while several others in this class are removed
            // with Anular. Either way the row disappears from Obtener.
            exporta.Borrar();
            Assert.Empty(MmtSocioPaisExporta.Obtener(_socio));
        }

        [Fact]
        public void MmtSocioMercadoRoundTrip()
        {
            var mercado = new MmtSocioMercado { IdSocio = _socio, NombreMercado = "Europa" };
            mercado.Insertar();
            mercado.NombreMercado = "Asia";
            mercado.Actualizar();
            Assert.Equal("Asia", MmtSocioMercado.Obtener(_socio).Single().NombreMercado);

            mercado.Borrar();
            Assert.Empty(MmtSocioMercado.Obtener(_socio));
        }

        [Fact]
        public void MmtSocioPaisOperaRoundTrip()
        {
            // Pais builds the country id from the first two letters, so Peru becomes "P<socio>Pe".
            var opera = new MmtSocioPaisOpera { IdSocio = _socio, IdPais = Pais("Peru"), Direccion = "Lima", NombreContacto = "Ana" };
            opera.Insertar();
            opera.Direccion = "Cusco";
            opera.Actualizar();

            var leido = MmtSocioPaisOpera.Obtener(_socio).Single();
            Assert.Equal(new[] { "Cusco", "Ana", "Peru" }, new[] { leido.Direccion, leido.NombreContacto, leido.NombrePais });

            // Anular takes a user name, and the voided row no longer appears in Obtener.
            opera.Anular("adm");
            Assert.Empty(MmtSocioPaisOpera.Obtener(_socio));
        }

        [Fact]
        public void MmtSocioPremioRoundTrip()
        {
            var premio = new MmtSocioPremio { IdSocio = _socio, NombrePremio = "Exportador", InstitucionOtorga = "Camara" };
            premio.Insertar();
            // The new name contains an accented letter, which also checks that it survives the
            // round trip.
            premio.NombrePremio = "Exportador del año";
            premio.Actualizar();
            Assert.Equal("Exportador del año", MmtSocioPremio.Obtener(_socio).Single().NombrePremio);

            premio.Anular("adm");
            Assert.Empty(MmtSocioPremio.Obtener(_socio));
        }

        [Fact]
        public void MmtSocioPerfilComprAndMercadoContactarRoundTrips()
        {
            // These two entities have no generated id. Each row is the pair of the partner id and
            // an activity or country code.
            foreach (int actividad in new[] { 1, 2 }) new MmtSocioPerfilCompr { IdSocio = _socio, IdActividadComercial = actividad }.Insertar();
            foreach (string pais in new[] { "GT", "MX" }) new MmtSocioMercadoContactar { IdSocio = _socio, IdPais = pais }.Insertar();

            // Fresh instances that carry only the key fields delete the matching row, so a single
            // delete works from the pair and does not need an object that was read back.
            new MmtSocioPerfilCompr { IdSocio = _socio, IdActividadComercial = 1 }.Borrar();
            new MmtSocioMercadoContactar { IdSocio = _socio, IdPais = "GT" }.Borrar();
            Assert.Equal(2, MmtSocioPerfilCompr.Obtener(_socio).Single().IdActividadComercial);
            Assert.Equal("MX", MmtSocioMercadoContactar.Obtener(_socio).Single().IdPais);

            // The static Borrar(_socio) removes every remaining row of the partner in one call.
            MmtSocioPerfilCompr.Borrar(_socio);
            MmtSocioMercadoContactar.Borrar(_socio);
            Assert.Empty(MmtSocioPerfilCompr.Obtener(_socio));
            Assert.Empty(MmtSocioMercadoContactar.Obtener(_socio));
        }

        [Fact]
        public void MmtSocioInnovacionMarksTheSociosOwnAnswers()
        {
            // The catalog ids come from the partner id, so different tests never share them:
            // partner 42 gives 84 and 85, and no other partner can produce 2n or 2n+1 for n = 42.
            int propia = _socio * 2, otra = propia + 1;
            _db.Sql($"INSERT INTO mmt_innovacion (pk_innovacion, nombre_innovacion) VALUES ({propia}, 'Propia'), ({otra}, 'Otra')");
            var innovacion = new MmtSocioInnovacion { IdSocio = _socio, IdInnovacion = propia, Descripcion = "Nuevo envase" };
            innovacion.Insertar();
            innovacion.Descripcion = "Envase reciclable";
            innovacion.Actualizar();

            // Obtener lists every catalog innovation for the partner. The partner's own entry
            // carries its description, and every other entry comes back with an empty description
            // but still with its catalog name.
            var lista = MmtSocioInnovacion.Obtener(_socio);
            Assert.Equal("Envase reciclable", lista.Single(i => i.IdInnovacion == propia).Descripcion);
            Assert.Equal("", lista.Single(i => i.IdInnovacion == otra).Descripcion);
            Assert.Equal("Otra", lista.Single(i => i.IdInnovacion == otra).NombreInnovacion);
            Assert.Equal(6, MmtSocioInnovacion.Get().Count());

            // After Borrar the catalog entry is still listed; only the partner's description
            // reverts to the empty string.
            innovacion.Borrar();
            Assert.Equal("", MmtSocioInnovacion.Obtener(_socio).Single(i => i.IdInnovacion == propia).Descripcion);
        }

        [Fact]
        public void MmtSocioDisponibilidadMarksTheSociosOwnAnswers()
        {
            // The offset keeps these ids apart from other catalog rows: partner 42 gives 900084
            // and 900085.
            int propia = 900000 + _socio * 2, otra = propia + 1;
            new MmtDisponibilidad { IdDisponibilidad = propia, NombreDisponibilidad = "Propia" }.Insertar();
            new MmtDisponibilidad { IdDisponibilidad = otra, NombreDisponibilidad = "Otra" }.Insertar();
            var disponibilidad = new MmtSocioDisponibilidad { IdSocio = _socio, IdDisponibilidad = propia };
            disponibilidad.Insertar();
            // Actualizar is called with nothing changed. Obtener must still return a single row,
            // as the Single call below checks.
            disponibilidad.Actualizar();

            // Get(_socio) returns the whole catalog with Respuesta "S" for the options the partner
            // picked and "N" for the rest, whereas Obtener returns only the picked options.
            var lista = MmtSocioDisponibilidad.Get(_socio).ToList();
            Assert.Equal("S", lista.Single(d => d.IdDisponibilidad == propia).Respuesta);
            Assert.Equal("N", lista.Single(d => d.IdDisponibilidad == otra).Respuesta);
            Assert.Equal("Otra", lista.Single(d => d.IdDisponibilidad == otra).NombreDisponibilidad);
            Assert.Equal(propia, MmtSocioDisponibilidad.Obtener(_socio).Single().IdDisponibilidad);

            // After the partner's rows are removed, the option stays in Get but its answer goes
            // back to "N".
            MmtSocioDisponibilidad.Borrar(_socio);
            Assert.Empty(MmtSocioDisponibilidad.Obtener(_socio));
            Assert.Equal("N", MmtSocioDisponibilidad.Get(_socio).Single(d => d.IdDisponibilidad == propia).Respuesta);
        }

        [Fact]
        public void MmtSocioCrecimientoRoundTrip()
        {
            // The country code is a literal, and no country row is created for it in this test.
            var crecimiento = new MmtSocioCrecimiento { IdSocio = _socio, IdPais = "GT", Volumen = 10, ValorPorcentaje = 5 };
            crecimiento.Insertar();
            crecimiento.Volumen = 25;
            crecimiento.Actualizar();

            var leido = MmtSocioCrecimiento.Obtener(_socio).Single();
            Assert.Equal(new[] { 25, 5 }, new[] { leido.Volumen, leido.ValorPorcentaje });

            crecimiento.Borrar();
            Assert.Empty(MmtSocioCrecimiento.Obtener(_socio));
        }

        [Fact]
        public void MmtSocioDocAdjuntoRoundTripAndGetPath()
        {
            // Ubicacion holds the stored path. NombreArchivo is read back as the last segment of
            // that path, "patente.pdf".
            var documento = new MmtSocioDocAdjunto { IdSocio = _socio, Descripcion = "Patente", Ubicacion = "/Store/Socios/x/patente.pdf" };
            documento.Insertar();
            documento.Descripcion = "Patente 2024";
            documento.Actualizar();

            var leido = MmtSocioDocAdjunto.Obtener(_socio).Single();
            Assert.Equal(new[] { "Patente 2024", "patente.pdf" }, new[] { leido.Descripcion, leido.NombreArchivo });
            // GetPath looks up the location by the generated document id and returns the empty
            // string once the row is deleted.
            Assert.Equal("/Store/Socios/x/patente.pdf", MmtSocioDocAdjunto.GetPath(documento.IdSocioDocumento));

            documento.Borrar();
            Assert.Equal("", MmtSocioDocAdjunto.GetPath(documento.IdSocioDocumento));
        }

        [Fact]
        public void MmtSocioContactoRoundTrip()
        {
            // For this entity the contact id is a string, taken from the numeric sequence in
            // MmtContacto.
            var contacto = new MmtSocioContacto { IdContacto = MmtContacto.ObtenerId().ToString(), IdSocio = _socio, Nombre = "Luis", IdTipoContacto = 1 };
            contacto.Insertar();
            contacto.Puesto = "Gerente";
            contacto.Actualizar();

            // Obtener takes no partner here and lists all contacts, so the test picks its own
            // contact by id.
            var leido = MmtSocioContacto.Obtener().Single(c => c.IdContacto == contacto.IdContacto);
            Assert.Equal(new[] { "Luis", "Gerente" }, new[] { leido.Nombre, leido.Puesto });
            Assert.Equal(_socio, leido.IdSocio);

            contacto.Borrar();
            Assert.DoesNotContain(MmtSocioContacto.Obtener(), c => c.IdContacto == contacto.IdContacto);
        }

        [Fact]
        public void MmtContactoKeepsAndDeletesItsCardImage()
        {
            string carpeta = Carpeta();
            // The folder passed to the constructor is where the card image file is written.
            var contacto = new MmtContacto(carpeta) { IdContacto = MmtContacto.ObtenerId(), IdPerfil = _socio, Nombre = "Eva", Tarjeta = new byte[] { 1, 2, 3 } };
            // ObtenerPathTarjeta builds the path from IdContacto, so the id must be set first; a
            // contact without an id gets the empty string, as checked further down.
            contacto.PathTarjeta = contacto.ObtenerPathTarjeta();
            contacto.Insertar();
            // The image is written after the row is inserted. The bytes are read back from the
            // file under the stored path.
            contacto.GuardarImagen();
            contacto.Puesto = "Ventas";
            contacto.Actualizar();

            var leido = MmtContacto.Obtener(_socio, carpeta).Single();
            // With contact id 15 the stored path would be /Store/Contactos/Tarjeta15.cto.
            Assert.Equal($"/Store/Contactos/Tarjeta{contacto.IdContacto}.cto", leido.PathTarjeta);
            // IdTipoContacto is never set in this test, yet it comes back as "S".
            Assert.Equal(new[] { "Eva", "Ventas", "S" }, new[] { leido.Nombre, leido.Puesto, leido.IdTipoContacto });
            Assert.Equal(new byte[] { 1, 2, 3 }, leido.Tarjeta);
            Assert.Equal("", new MmtContacto(carpeta).ObtenerPathTarjeta());

            // BorrarImagen removes only the image. The row remains and is read back with a null
            // Tarjeta until Borrar deletes the row.
            leido.BorrarImagen();
            Assert.Null(MmtContacto.Obtener(_socio, carpeta).Single().Tarjeta);
            contacto.Borrar();
            Assert.Empty(MmtContacto.Obtener(_socio, carpeta));
        }

        [Fact]
        public void MmtSocioCertificacionStoresItsImageUnderTheGeneratedId()
        {
            string carpeta = Carpeta();
            var organico = new MmtCertificacion { NombreCertificacion = "Organico" };
            var justo = new MmtCertificacion { NombreCertificacion = "Comercio justo" };
            // Insertar fills IdCertificacion, which the partner certification then uses.
            organico.Insertar();
            justo.Insertar();
            var certificacion = new MmtSocioCertificacion { IdSocio = _socio, IdCertificacion = organico.IdCertificacion, ProductoCertificado = "Cafe",
                CodigoSap = "SAP1", PathBase = carpeta, ImagenCertificacion = new byte[] { 7, 8 } };
            // Insertar saves the row together with the image, and the image file name includes the
            // IdSocioCertificacion generated by this insert.
            certificacion.Insertar();

            var leido = MmtSocioCertificacion.Obtener(_socio, carpeta).Single();
            // The path is built from CodigoSap and the generated id, so SAP1 with id 7 gives
            // /Store/Socios/SAP1/Certificaion7.crt, with the file name spelled as in the code.
            Assert.Equal($"/Store/Socios/SAP1/Certificaion{certificacion.IdSocioCertificacion}.crt", leido.PathImagen);
            Assert.Equal("Organico", leido.NombreCertificacion);
            Assert.Equal(new byte[] { 7, 8 }, leido.ImagenCertificacion);

            leido.IdCertificacion = justo.IdCertificacion;
            leido.ProductoCertificado = "Cacao";
            leido.ImagenCertificacion = new byte[] { 9 };
            // With true, the new catalog entry, product and image all replace the earlier ones.
            leido.Actualizar(true);
            leido = MmtSocioCertificacion.Obtener(_socio, carpeta).Single();
            Assert.Equal(new[] { "Comercio justo", "Cacao" }, new[] { leido.NombreCertificacion, leido.ProductoCertificado });
            Assert.Equal(new byte[] { 9 }, leido.ImagenCertificacion);

            leido.BorrarImagen();
            Assert.Null(MmtSocioCertificacion.Obtener(_socio, carpeta).Single().ImagenCertificacion);

            // Inserted without image bytes, so the row is read back with an empty PathImagen.
            var sinImagen = new MmtSocioCertificacion { IdSocio = _socio, IdCertificacion = organico.IdCertificacion, CodigoSap = "SAP1", PathBase = carpeta };
            sinImagen.Insertar();
            leido = MmtSocioCertificacion.Obtener(_socio, carpeta).Single(c => c.IdSocioCertificacion == sinImagen.IdSocioCertificacion);
            Assert.Equal("", leido.PathImagen);
            // The code is set again on the read object. The path expected after the update
            // contains this code.
            leido.CodigoSap = "SAP1";
            leido.ImagenCertificacion = new byte[] { 5 };
            // With false, a row that had no image still gets a path and the image is saved under
            // its own id.
            leido.Actualizar(false);
            leido = MmtSocioCertificacion.Obtener(_socio, carpeta).Single(c => c.IdSocioCertificacion == sinImagen.IdSocioCertificacion);
            Assert.Equal($"/Store/Socios/SAP1/Certificaion{sinImagen.IdSocioCertificacion}.crt", leido.PathImagen);
            Assert.Equal(new byte[] { 5 }, leido.ImagenCertificacion);
        }
    }
}
