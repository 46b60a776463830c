/*
 * Tests the per-sector interest classes and the match queries that pair socios with compradores
 * interested in the same product. Helpers create fresh products, countries, certifications, socios
 * and compradores, and approve them with memberships that Membresias pairs in mmt_membresia_match.
 * Names come from a static counter, so each test works on new products and countries. Sector
 * numbers pick the interest class in Interes and the match class in Compradores and Socios; café
 * (5) has its own MatchCafe calls without a country switch and is tested apart. Matches are
 * compared by their Empresa text.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Connecting.Core.Tests
{
    [Collection("db")]
    public class SectorMatchTests
    {
        private readonly BaseDatos _db;
        /// <summary>
        /// The counter is static so it keeps rising across the new instance that xUnit creates for
        /// each test.
        /// </summary>
        private static int _n;

        public SectorMatchTests(BaseDatos db)
        {
            _db = db;
        }

        /// <summary>
        /// For example, with _n at 6, Unico("nit") gives "nit-sm7".
        /// </summary>
        private static string Unico(string prefijo)
        {
            return prefijo + "-sm" + ++_n;
        }

        /// <summary>A new product (with its own category and type) of the sector.</summary>
        private static MmtProducto Producto(int sector)
        {
            // Each level needs the id set by the previous Insertar, so the three inserts must run
            // in this order.
            var categoria = new MmtCategoriaProducto { NombreCategoriaProducto = Unico("cat"), IdPerfilProducto = sector, UsuarioIngresa = "test" };
            categoria.Insertar();
            var tipo = new MmtTipoProducto { NombreTipoProducto = Unico("tipo"), IdCategoriaProducto = categoria.IdCategoriaProducto, UsuarioIngresa = "test" };
            tipo.Insertar();
            var producto = new MmtProducto { NombreProducto = Unico("prod"), IdTipoProducto = tipo.IdTipoProducto, UsuarioIngresa = "test" };
            producto.Insertar();
            return producto;
        }

        private static MmtPais Pais()
        {
            var pais = new MmtPais { IdPais = Unico("P"), NombrePais = Unico("Pais"), UsuarioIngresa = "test" };
            pais.Insertar();
            return pais;
        }

        /// <summary>A socio registered as the front end does; approved with the membership when it is not 0.</summary>
        private MmtSocio Socio(int membresia, params MmtPais[] paisesContactar)
        {
            string nit = Unico("nit");
            // The CRM row is the only place the name "Socio " + nit is written, and the matches
            // expect that name as the socio's Empresa.
            _db.Sql("INSERT INTO mmt_socio_crm (nit, nombre_comercial) VALUES ('" + nit + "', 'Socio " + nit + "')");
            var socio = new MmtSocio { Nit = nit, UsuarioIngresa = "test" };
            // The user and the role share the nit as their id, with role 2 for socios.
            socio.Crear(new SegUsuario(nit) { NombreUsuario = nit, IdRol = 2 }, new SegRolUsuario { IdRol = 2, IdUsuario = nit });
            // Socio approval also takes the approving user. An unapproved socio gets no matches,
            // as pendiente shows below.
            if (membresia != 0) socio.Aprobado(membresia.ToString(), "admin");
            foreach (MmtPais pais in paisesContactar)
                new MmtSocioMercadoContactar { IdPais = pais.IdPais, IdSocio = socio.IdSocio, UsuarioIngresa = "test" }.Insertar();
            return socio;
        }

        /// <summary>A comprador registered as the front end does; approved with the membership when it is not 0.</summary>
        private static MmtComprador Comprador(int membresia, MmtPais pais)
        {
            string usuario = Unico("compr");
            var comprador = new MmtComprador { NombreComercial = "Comprador " + usuario, IdPais = pais.IdPais, UsuarioIngresa = "test" };
            comprador.Crear(new SegUsuario(usuario) { NombreUsuario = usuario, IdRol = 3 }, new SegRolUsuario { IdRol = 3, IdUsuario = usuario });
            // Comprador approval takes only the membership.
            if (membresia != 0) comprador.Aprobado(membresia.ToString());
            return comprador;
        }

        /// <summary>
        /// Static like _n, and each Membresias call takes the next three values: 7001 and 7002 as a
        /// pair, then 7003 alone.
        /// </summary>
        private static int _membresia = 7000;

        /// <summary>A socio membership and a comprador membership that pair in mmt_membresia_match, and a comprador membership that pairs with none.</summary>
        private int[] Membresias()
        {
            int socio = ++_membresia, comprador = ++_membresia;
            // The values are positional: socio membership first, then comprador membership.
            _db.Sql("INSERT INTO mmt_membresia_match VALUES (" + socio + ", " + comprador + ")");
            return new[] { socio, comprador, ++_membresia };
        }

        /// <summary>The profile's interest in the product, through the sector's class.</summary>
        private static void Interes(int sector, int perfil, int producto)
        {
            // Sector 1 is manufactura, 2 fruta, 3 ornamental, 4 mueble, 5 café, and anything else
            // artesanía (6 in these tests). One field of each class is filled; the café
            // ProduccionAnual "10" is later read back as the number 10.
            switch (sector)
            {
                case 1: new Manufactura { IdPerfil = perfil, IdProducto = producto, Cantidad = "10" }.Insertar(); break;
                case 2: new Fruta { IdPerfil = perfil, IdProducto = producto, Fresco = "S" }.Insertar(); break;
                case 3: new Ornamental { IdPerfil = perfil, IdProducto = producto, CapacidadPorMes = "10" }.Insertar(); break;
                case 4: new Mueble { IdPerfil = perfil, IdProducto = producto, Volumen = "10" }.Insertar(); break;
                case 5: new Cafe { IdPerfil = perfil, IdProducto = producto, ProduccionAnual = "10" }.Insertar(); break;
                default: new Artesania { IdPerfil = perfil, IdProducto = producto, Textil = "S" }.Insertar(); break;
            }
        }

        /// <summary>
        /// Sector 5 has no case here and would fall to artesanía, so the theories pass only 1 to 4
        /// and 6.
        /// </summary>
        private static IEnumerable<Match> Compradores(int sector, int comprador, bool porPais)
        {
            switch (sector)
            {
                case 1: return MatchManufactura.GetMatchCompradores(comprador, porPais);
                case 2: return MatchFruta.GetMatchCompradores(comprador, porPais);
                case 3: return MatchOrnamental.GetMatchCompradores(comprador, porPais);
                case 4: return MatchMueble.GetMatchCompradores(comprador, porPais);
                default: return MatchArtesania.GetMatchCompradores(comprador, porPais);
            }
        }

        private static IEnumerable<Match> Socios(int sector, int socio, bool porPais)
        {
            switch (sector)
            {
                case 1: return MatchManufactura.GetMatchSocios(socio, porPais);
                case 2: return MatchFruta.GetMatchSocios(socio, porPais);
                case 3: return MatchOrnamental.GetMatchSocios(socio, porPais);
                case 4: return MatchMueble.GetMatchSocios(socio, porPais);
                default: return MatchArtesania.GetMatchSocios(socio, porPais);
            }
        }

        private static int Certificacion()
        {
            var certificacion = new MmtCertificacion { NombreCertificacion = Unico("cert"), UsuarioIngresa = "test" };
            certificacion.Insertar();
            return certificacion.IdCertificacion;
        }

        private static MmtCompradorCertificacion Requiere(MmtComprador comprador, int certificacion)
        {
            // The comprador's required certificate is returned so a test can Borrar it and make it
            // inactive.
            var requerida = new MmtCompradorCertificacion { IdComprador = comprador.IdComprador, IdCertificacion = certificacion, UsuarioIngresa = "test" };
            requerida.Insertar();
            return requerida;
        }

        private static void Tiene(MmtSocio socio, int certificacion)
        {
            new MmtSocioCertificacion { IdSocio = socio.IdSocio, IdCertificacion = certificacion, UsuarioIngresa = "test" }.Insertar();
        }

        /// <summary>
        /// Compares the Empresa texts as sorted sequences, so order doesn't matter but missing or
        /// extra matches do.
        /// </summary>
        private static void Empresas(IEnumerable<Match> matches, params string[] esperadas)
        {
            Assert.Equal(esperadas.OrderBy(e => e), matches.Select(m => m.Empresa).OrderBy(e => e));
        }

        /// <summary>
        /// In these sectors a comprador match shows "country name - comercial name", while the café
        /// match shows only the comercial name.
        /// </summary>
        private static string Empresa(MmtComprador comprador, MmtPais pais)
        {
            return pais.NombrePais + " - " + comprador.NombreComercial;
        }

        /// <summary>
        /// CumpleConCertificaciones must hold exactly when every required certificate is held: (2,
        /// 1) gives false, while (2, 2) and (0, 0) give true.
        /// </summary>
        private static void Certificaciones(Match match, int requeridas, int cumplidas)
        {
            Assert.Equal(requeridas, match.CantidadCertificaciones);
            Assert.Equal(cumplidas, match.CantidadCertCoincidentes);
            Assert.Equal(requeridas == cumplidas, match.CumpleConCertificaciones);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(6)]
        public void EachSectorMatchesApprovedPairsInterestedInTheSameProduct(int sector)
        {
            // Two products of the sector are created so that one comprador can be interested in
            // the other product and must not match.
            int producto = Producto(sector).IdProducto, otro = Producto(sector).IdProducto;
            MmtPais contactado = Pais(), lejano = Pais();
            int[] mem = Membresias();
            // The socio is approved with the paired membership and contacts only "contactado";
            // pendiente is never approved.
            MmtSocio socio = Socio(mem[0], contactado), pendiente = Socio(0);
            // Each comprador differs from cerca in exactly one way: lejos by country, sinAprobar
            // by approval, otroProducto by product and sinPar by an unpaired membership.
            MmtComprador cerca = Comprador(mem[1], contactado), lejos = Comprador(mem[1], lejano),
                sinAprobar = Comprador(0, contactado), otroProducto = Comprador(mem[1], contactado),
                sinPar = Comprador(mem[2], contactado);
            foreach (int perfil in new[] { socio.IdSocio, pendiente.IdSocio, cerca.IdComprador, lejos.IdComprador, sinAprobar.IdComprador, sinPar.IdComprador })
                Interes(sector, perfil, producto);
            Interes(sector, otroProducto.IdComprador, otro);
            string nombreSocio = "Socio " + socio.Nit;

            // Without the country filter the socio matches cerca and lejos; with it, only cerca,
            // whose country the socio contacts. Neither list holds the three compradores that
            // differ in approval, product or pairing.
            Empresas(Socios(sector, socio.IdSocio, false), Empresa(cerca, contactado), Empresa(lejos, lejano));
            Empresas(Socios(sector, socio.IdSocio, true), Empresa(cerca, contactado));
            // From the comprador side, the unapproved pendiente is absent and only the approved
            // socio remains.
            Empresas(Compradores(sector, cerca.IdComprador, true), nombreSocio);
            Empresas(Compradores(sector, lejos.IdComprador, false), nombreSocio);
            // The match carries the product both sides are interested in.
            Assert.Equal(producto, Compradores(sector, lejos.IdComprador, false).Single().IdProducto);
            // The socio doesn't contact lejos' country, so the country filter removes the socio.
            Assert.Empty(Compradores(sector, lejos.IdComprador, true));
            Assert.Empty(Compradores(sector, sinAprobar.IdComprador, false));
            Assert.Empty(Compradores(sector, otroProducto.IdComprador, false));
            Assert.Empty(Compradores(sector, sinPar.IdComprador, false));
            Assert.Empty(Socios(sector, pendiente.IdSocio, false));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(6)]
        public void EachSectorCountsTheCompradorsActiveCertificatesThatTheSocioHolds(int sector)
        {
            // anulada is a third certificate that the comprador requires and then cancels, while
            // the socio holds it.
            int producto = Producto(sector).IdProducto, a = Certificacion(), b = Certificacion(), anulada = Certificacion();
            MmtPais pais = Pais();
            int[] mem = Membresias();
            MmtSocio socio = Socio(mem[0]);
            MmtComprador exigente = Comprador(mem[1], pais), libre = Comprador(mem[1], pais);
            foreach (int perfil in new[] { socio.IdSocio, exigente.IdComprador, libre.IdComprador })
                Interes(sector, perfil, producto);
            Requiere(exigente, a);
            Requiere(exigente, b);
            // Borrar cancels the requirement, so it must drop out of the required count even
            // though the socio holds it.
            Requiere(exigente, anulada).Borrar("test");
            Tiene(socio, a);
            Tiene(socio, anulada);

            var desdeSocio = Socios(sector, socio.IdSocio, false).ToDictionary(m => m.Empresa);
            // exigente requires a and b (anulada no longer counts) and the socio holds a, giving 2
            // required and 1 held. libre requires none, giving 0 and 0.
            Certificaciones(desdeSocio[Empresa(exigente, pais)], 2, 1);
            Certificaciones(desdeSocio[Empresa(libre, pais)], 0, 0);
            // The comprador side must report the same counts.
            Certificaciones(Compradores(sector, exigente.IdComprador, false).Single(), 2, 1);

            // Once the socio also holds b, the held count rises to 2.
            Tiene(socio, b);
            Certificaciones(Socios(sector, socio.IdSocio, false).Single(m => m.Empresa == Empresa(exigente, pais)), 2, 2);
            Certificaciones(Compradores(sector, exigente.IdComprador, false).Single(), 2, 2);
        }

        [Fact]
        public void CafeMatchesOnlyCompradoresFromTheCountriesTheSocioContacts()
        {
            // Café keeps a country rule without any porPais argument: only compradores from a
            // contacted country match.
            int producto = Producto(5).IdProducto;
            MmtPais contactado = Pais(), lejano = Pais();
            int[] mem = Membresias();
            MmtSocio socio = Socio(mem[0], contactado);
            MmtComprador cerca = Comprador(mem[1], contactado), lejos = Comprador(mem[1], lejano), sinPar = Comprador(mem[2], contactado);
            foreach (int perfil in new[] { socio.IdSocio, cerca.IdComprador, lejos.IdComprador, sinPar.IdComprador })
                Interes(5, perfil, producto);

            // The socio side lists cerca alone, by its bare comercial name.
            Empresas(MatchCafe.GetMatchSocios(socio.IdSocio), cerca.NombreComercial);
            var match = MatchCafe.GetMatchCompradores(cerca.IdComprador).Single();
            Assert.Equal(("Socio " + socio.Nit, producto, 10), (match.Empresa, match.IdProducto, match.ProduccionAnual));
            Assert.Empty(MatchCafe.GetMatchCompradores(lejos.IdComprador));
            // sinPar is in the same country as cerca but has an unpaired membership, so it gets no
            // match.
            Assert.Empty(MatchCafe.GetMatchCompradores(sinPar.IdComprador));
        }

        [Fact]
        public void GetMatchConResultadosAnswersTheSectorWithMostRowsAndManufacturaWhenNone()
        {
            // This socio has one manufactura, two café and one artesanía interest, so sector 5 has
            // the most rows. A new socio with no interests answers 1.
            int perfil = Socio(0).IdSocio;
            Interes(1, perfil, Producto(1).IdProducto);
            Interes(5, perfil, Producto(5).IdProducto);
            Interes(5, perfil, Producto(5).IdProducto);
            Interes(6, perfil, Producto(6).IdProducto);

            Assert.Equal(5, Match.GetMatchConResultados(perfil));
            Assert.Equal(1, Match.GetMatchConResultados(Socio(0).IdSocio));
        }

        [Fact]
        public void ManufacturaIsInsertedUpdatedListedAndDeleted()
        {
            int perfil = Socio(0).IdSocio;
            MmtProducto producto = Producto(1), otro = Producto(1);
            var interes = new Manufactura { IdPerfil = perfil, IdProducto = producto.IdProducto, Cantidad = "5", FrecuenciaDespacho = "mensual", UsuarioIngresa = "test" };
            interes.Insertar();
            interes.Cantidad = "7";
            interes.Actualizar();

            // With false, Obtener lists only saved interests; with true, it lists every product of
            // the sector, marks the saved ones Seleccionado and gives unsaved ones id 0.
            var m = Manufactura.Obtener(perfil, false).Single();
            Assert.Equal((interes.IdManufactura, producto.NombreProducto, "7", "mensual", true), (m.IdManufactura, m.NombreProducto, m.Cantidad, m.FrecuenciaDespacho, m.Seleccionado));
            var todos = Manufactura.Obtener(perfil, true);
            Assert.True(todos.Single(x => x.IdProducto == producto.IdProducto).Seleccionado);
            Assert.Equal((0, false), todos.Where(x => x.IdProducto == otro.IdProducto).Select(x => (x.IdManufactura, x.Seleccionado)).Single());
            // A row set to estado_registro 'I' by SQL counts as not saved, so the full list shows
            // id 0 for its product.
            _db.Sql("UPDATE mmt_manufactura SET estado_registro = 'I' WHERE pk_manufactura = " + interes.IdManufactura);
            Assert.Equal(0, Manufactura.Obtener(perfil, true).Single(x => x.IdProducto == producto.IdProducto).IdManufactura);
            interes.Borrar();
            Assert.Empty(Manufactura.Obtener(perfil, false));
        }

        [Fact]
        public void FrutaIsInsertedUpdatedListedAndDeleted()
        {
            int perfil = Socio(0).IdSocio;
            MmtProducto producto = Producto(2), otro = Producto(2);
            var interes = new Fruta { IdPerfil = perfil, IdProducto = producto.IdProducto, Fresco = "S", Organico = "N", UsuarioIngresa = "test" };
            interes.Insertar();
            interes.Organico = "S";
            interes.Actualizar();

            var f = Fruta.Obtener(perfil, false).Single();
            // Organico carries the updated value while Fresco keeps the inserted one.
            Assert.Equal((interes.IdFruta, producto.NombreProducto, "S", "S"), (f.IdFruta, f.NombreProducto, f.Fresco, f.Organico));
            var todos = Fruta.Obtener(perfil, true);
            Assert.Equal(interes.IdFruta, todos.Single(x => x.IdProducto == producto.IdProducto).IdFruta);
            // For a product with no saved row, Fresco comes back as "N" rather than empty.
            Assert.Equal((0, "N"), todos.Where(x => x.IdProducto == otro.IdProducto).Select(x => (x.IdFruta, x.Fresco)).Single());
            _db.Sql("UPDATE mmt_fruta SET estado_registro = 'I' WHERE pk_fruta = " + interes.IdFruta);
            Assert.Equal(0, Fruta.Obtener(perfil, true).Single(x => x.IdProducto == producto.IdProducto).IdFruta);
            interes.Borrar();
            Assert.Empty(Fruta.Obtener(perfil, false));
        }

        [Fact]
        public void OrnamentalIsInsertedUpdatedListedAndDeleted()
        {
            int perfil = Socio(0).IdSocio;
            MmtProducto producto = Producto(3), otro = Producto(3);
            var interes = new Ornamental { IdPerfil = perfil, IdProducto = producto.IdProducto, Estacionalidad = "S", CapacidadPorMes = "10", UsuarioIngresa = "test" };
            interes.Insertar();
            interes.CapacidadPorMes = "20";
            interes.Actualizar();

            var o = Ornamental.Obtener(perfil, false).Single();
            // The saved row must also come back with Seleccionado true.
            Assert.Equal((interes.IdOrnamental, producto.NombreProducto, "S", "20", true), (o.IdOrnamental, o.NombreProducto, o.Estacionalidad, o.CapacidadPorMes, o.Seleccionado));
            var todos = Ornamental.Obtener(perfil, true);
            Assert.True(todos.Single(x => x.IdProducto == producto.IdProducto).Seleccionado);
            Assert.Equal((0, false), todos.Where(x => x.IdProducto == otro.IdProducto).Select(x => (x.IdOrnamental, x.Seleccionado)).Single());
            _db.Sql("UPDATE mmt_ornamental SET estado_registro = 'I' WHERE pk_ornamental = " + interes.IdOrnamental);
            Assert.Equal(0, Ornamental.Obtener(perfil, true).Single(x => x.IdProducto == producto.IdProducto).IdOrnamental);
            interes.Borrar();
            Assert.Empty(Ornamental.Obtener(perfil, false));
        }

        [Fact]
        public void OrnamentalDetailIsListedBySocioAndProductType()
        {
            int socio = Socio(0).IdSocio;
            MmtProducto producto = Producto(3);
            var interes = new Ornamental { IdPerfil = socio, IdProducto = producto.IdProducto, Estacionalidad = "S", CapacidadPorMes = "30" };
            interes.Insertar();
            // columnas del detalle que ninguna clase escribe
            _db.Sql("UPDATE mmt_ornamental SET pk_detalle_ornamental = 77, nombre_producto = 'Rosa', fk_socio = " + socio + " WHERE pk_ornamental = " + interes.IdOrnamental);

            // This overload takes a product type instead of a flag and reads the detail columns.
            // IdOrnamental comes from pk_detalle_ornamental (77) and IdPerfil from fk_socio.
            var o = Ornamental.Obtener(socio, producto.IdTipoProducto).Single();
            Assert.Equal((77, "Rosa", "S", "30", socio), (o.IdOrnamental, o.NombreProducto, o.Estacionalidad, o.CapacidadPorMes, o.IdPerfil));
            // A new product of another type has no detail rows, so the list is empty.
            Assert.Empty(Ornamental.Obtener(socio, Producto(3).IdTipoProducto));
        }

        [Fact]
        public void MuebleIsInsertedUpdatedListedAndDeleted()
        {
            int perfil = Socio(0).IdSocio;
            MmtProducto producto = Producto(4), otro = Producto(4);
            var interes = new Mueble { IdPerfil = perfil, IdProducto = producto.IdProducto, MaterialTeka = "S", Volumen = "3", UsuarioIngresa = "test" };
            interes.Insertar();
            interes.Frecuencia = "anual";
            // Frecuencia is set only by the update. MaterialHierro and MaterialSintetico are never
            // set and must read back as "N".
            interes.Actualizar();

            var m = Mueble.Obtener(perfil, false).Single();
            Assert.Equal((interes.IdMueble, producto.NombreProducto, "S", "N", "N", "3", "anual"), (m.IdMueble, m.NombreProducto, m.MaterialTeka, m.MaterialHierro, m.MaterialSintetico, m.Volumen, m.Frecuencia));
            var todos = Mueble.Obtener(perfil, true);
            Assert.Equal(interes.IdMueble, todos.Single(x => x.IdProducto == producto.IdProducto).IdMueble);
            Assert.Equal((0, "N"), todos.Where(x => x.IdProducto == otro.IdProducto).Select(x => (x.IdMueble, x.MaterialTeka)).Single());
            _db.Sql("UPDATE mmt_mueble SET estado_registro = 'I' WHERE pk_mueble = " + interes.IdMueble);
            Assert.Equal(0, Mueble.Obtener(perfil, true).Single(x => x.IdProducto == producto.IdProducto).IdMueble);
            interes.Borrar();
            Assert.Empty(Mueble.Obtener(perfil, false));
        }

        [Fact]
        public void CafeIsInsertedUpdatedListedAndDeleted()
        {
            int perfil = Socio(0).IdSocio;
            MmtProducto producto = Producto(5), otro = Producto(5);
            var interes = new Cafe { IdPerfil = perfil, IdProducto = producto.IdProducto, ProduccionAnual = "100", Altitud = "1500", UsuarioIngresa = "test" };
            interes.Insertar();
            interes.PrecipitacionAnual = "2000";
            interes.Actualizar();

            var c = Cafe.Obtener(perfil, false).Single();
            Assert.Equal((interes.IdCafe, producto.NombreProducto, "100", "1500", "2000"), (c.IdCafe, c.NombreProducto, c.ProduccionAnual, c.Altitud, c.PrecipitacionAnual));
            var todos = Cafe.Obtener(perfil, true);
            Assert.Equal(interes.IdCafe, todos.Single(x => x.IdProducto == producto.IdProducto).IdCafe);
            // For café, an unsaved product also shows id 0 in the full list.
            Assert.Equal(0, todos.Single(x => x.IdProducto == otro.IdProducto).IdCafe);
            interes.Borrar();
            Assert.Empty(Cafe.Obtener(perfil, false));
        }

        [Fact]
        public void ArtesaniaIsInsertedUpdatedListedAndDeleted()
        {
            int perfil = Socio(0).IdSocio;
            MmtProducto producto = Producto(6), otro = Producto(6);
            var interes = new Artesania { IdPerfil = perfil, IdProducto = producto.IdProducto, Textil = "S", Cereria = "N", AcabadoSencillo = "N", UsuarioIngresa = "test" };
            interes.Insertar();
            interes.AcabadoSencillo = "S";
            interes.Actualizar();

            var a = Artesania.Obtener(perfil, false).Single();
            // The updated AcabadoSencillo is stored while Textil and Cereria keep their inserted
            // values.
            Assert.Equal((interes.IdArtesania, producto.NombreProducto, "S", "N", "S"), (a.IdArtesania, a.NombreProducto, a.Textil, a.Cereria, a.AcabadoSencillo));
            var todos = Artesania.Obtener(perfil, true);
            Assert.Equal(interes.IdArtesania, todos.Single(x => x.IdProducto == producto.IdProducto).IdArtesania);
            Assert.Equal((0, "N"), todos.Where(x => x.IdProducto == otro.IdProducto).Select(x => (x.IdArtesania, x.Textil)).Single());
            _db.Sql("UPDATE mmt_artesania SET estado_registro = 'I' WHERE pk_artesania = " + interes.IdArtesania);
            Assert.Equal(0, Artesania.Obtener(perfil, true).Single(x => x.IdProducto == producto.IdProducto).IdArtesania);
            interes.Borrar();
            Assert.Empty(Artesania.Obtener(perfil, false));
        }

        [Fact]
        public void CafeCatacionIsInsertedUpdatedListedAndDeleted()
        {
            int socio = Socio(0).IdSocio;
            // IdCafeCatacion is supplied by the caller, here reusing the socio id.
            var catacion = new CafeCatacion { IdCafeCatacion = socio, IdSocio = socio, Fragancia = 8, Acidez = 7, PuntajeCatador = 85, UsuarioIngresa = "test" };
            catacion.Insertar();
            catacion.Acidez = 9;
            catacion.Actualizar();

            // With 0 as the second argument, Obtener must return this socio's single catación with
            // the updated Acidez.
            var c = CafeCatacion.Obtener(socio, 0).Single();
            Assert.Equal((socio, 8, 9, 85, socio), (c.IdCafeCatacion, c.Fragancia, c.Acidez, c.PuntajeCatador, c.IdSocio));
            catacion.Borrar();
            Assert.Empty(CafeCatacion.Obtener(socio, 0));
        }
    }
}
