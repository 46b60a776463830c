/*
 * Exercises the comprador record and its child tables against a real database. Crear builds each
 * comprador with its own country, user and role, all keyed by a fresh random token from U, so rows
 * from different tests don't collide. Most tests follow the same pattern: insert, update, read
 * back through a static Obtener or Leer, then Borrar and check that the row has left the listings.
 * The BaseDatos fixture is shared by the whole "db" collection and is used here only for raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

namespace Connecting.Core.Tests
{
    /// <summary>
    /// The "db" collection hands one BaseDatos instance to the constructor, and xUnit runs the
    /// tests of a collection one at a time. This matters because other classes in the collection
    /// rewrite shared rows such as the configuration.
    /// </summary>
    [Collection("db")]
    public class CompradorTests
    {
        private readonly BaseDatos _db;

        public CompradorTests(BaseDatos db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns the first 10 hex characters of a GUID formatted without hyphens. It is used as
        /// country id, NIT and user suffix, and each call gives a new value in practice.
        /// </summary>
        private static string U()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A comprador of its own country ("Pais " + IdPais), with user "u" + IdPais, as the sign-up page makes it.</summary>
        private static MmtComprador Crear(string nombre = null)
        {
            // The country is inserted first because Fill later reads NombrePais back through
            // IdPais as "Pais " + u.
            string u = U();
            new MmtPais { IdPais = u, NombrePais = "Pais " + u }.Insertar();
            var comprador = new MmtComprador { NombreComercial = nombre ?? "Comprador " + u, IdPais = u, Nit = u, UsuarioIngresa = "web" };
            // The role's IdUsuario repeats the user id "u" + u, so the role belongs to the user
            // created in the same call. The failure test below relies on this pair already
            // existing to provoke a duplicate.
            comprador.Crear(new SegUsuario("u" + u) { NombreUsuario = u, CorreoElectronico = u + "@mail.test" },
                new SegRolUsuario { IdRol = 3, IdUsuario = "u" + u });
            return comprador;
        }

        /// <summary>
        /// Loads a fresh instance with only the key set, so asserts see what was stored rather than
        /// the caller's in-memory object.
        /// </summary>
        private static MmtComprador Leer(int id)
        {
            var comprador = new MmtComprador { IdComprador = id };
            comprador.Fill();
            return comprador;
        }

        [Fact]
        public void CrearFillActualizarAndBorrarRoundTrip()
        {
            var creado = Crear();
            string u = creado.IdPais;
            // Crear must also have created the external user and its role 3 row, not only the
            // comprador.
            Assert.True(new SegUsuario("u" + u).ExisteExterno());
            Assert.Contains(SegRolUsuario.Obtener(), r => r.IdUsuario == "u" + u && r.IdRol == 3);

            var leido = Leer(creado.IdComprador);
            Assert.Equal(creado.NombreComercial, leido.NombreComercial);
            Assert.Equal("Pais " + u, leido.NombrePais);
            // A freshly created comprador is stored with Estado "I".
            Assert.Equal("I", leido.Estado);

            leido.NombreComercial = "Otro " + u;
            leido.NumeroCentrosDistribucion = 4;
            leido.Actualizar();
            Assert.Equal(4, Leer(creado.IdComprador).NumeroCentrosDistribucion);
            // Leer, GetName and CompradorListado.Get(id) must all see the new values after
            // Actualizar.
            Assert.Equal("Otro " + u, MmtComprador.GetName(creado.IdComprador));
            Assert.Equal("Otro " + u, CompradorListado.Get(creado.IdComprador).Single().Nombre);

            leido.Borrar();
            // After Borrar, GetName answers an empty string rather than throwing, and the listing
            // by id is empty.
            Assert.Equal("", MmtComprador.GetName(creado.IdComprador));
            Assert.Empty(CompradorListado.Get(creado.IdComprador));
        }

        [Fact]
        public void CrearLeavesNoCompradorNorUserWhenAnInsertFails()
        {
            // The first comprador supplies an existing role row for user "u" + its IdPais. Reusing
            // that IdUsuario below makes only the last insert fail, after the comprador and user
            // inserts have run.
            var primero = Crear();
            string u = U();
            var comprador = new MmtComprador { NombreComercial = "Fallido " + u, IdPais = primero.IdPais };

            // el rol ya existe: falla el último insert
            Assert.ThrowsAny<Exception>(() => comprador.Crear(new SegUsuario("u" + u),
                new SegRolUsuario { IdRol = 3, IdUsuario = "u" + primero.IdPais }));

            // A nonzero IdComprador shows that the comprador insert ran and got a key before the
            // failure. The empty name and the missing user then show that Crear undid both
            // inserts, while the earlier comprador stays as it was.
            Assert.NotEqual(0, comprador.IdComprador);
            Assert.Equal("", MmtComprador.GetName(comprador.IdComprador));
            Assert.False(new SegUsuario("u" + u).ExisteExterno());
            Assert.Equal(primero.NombreComercial, MmtComprador.GetName(primero.IdComprador));
        }

        [Fact]
        public void FinalizadoAndAprobadoSetStateMembershipAndNotesAndObtenerListsNewestFirst()
        {
            var viejo = Crear();
            // Waits over a second so the two creation times differ, which the newest-first check
            // on Obtener(0) depends on.
            Thread.Sleep(1100);
            var nuevo = Crear();
            // Derives a membership id unique to this comprador (IdComprador 42 gives 600042) and
            // inserts it directly with SQL.
            int membresia = 600000 + nuevo.IdComprador;
            _db.Sql("insert into mmt_membresia (id_membresia, nombre_membresia) values (" + membresia + ", 'Oro " + membresia + "')");

            nuevo.Finalizado();
            Assert.Equal("F", Leer(nuevo.IdComprador).Estado);
            // Aprobado takes the membership id as a string. Each state change adds one nota, and
            // the notas are compared after sorting so the check doesn't depend on their order.
            nuevo.Aprobado(membresia.ToString());
            Assert.Equal("A", Leer(nuevo.IdComprador).Estado);
            Assert.Equal(new[] { "Expediente aprobado.", "Solicitud de ingreso finalizada" },
                MmtNota.Obtener(nuevo.IdComprador).Select(n => n.Descripcion).OrderBy(d => d));

            // Id 0 asks for every comprador, and the new one must come before the old one.
            var todos = MmtComprador.Obtener(0);
            int iNuevo = todos.FindIndex(c => c.IdComprador == nuevo.IdComprador);
            int iViejo = todos.FindIndex(c => c.IdComprador == viejo.IdComprador);
            Assert.InRange(iNuevo, 0, iViejo - 1);
            // Obtener returns display labels rather than codes. The approved comprador shows
            // "Aprobado" with its membership name, and the untouched one shows "En ingreso" with
            // an empty membership name.
            Assert.Equal(("Aprobado", "Oro " + membresia), (todos[iNuevo].Estado, todos[iNuevo].NombreMembresia));
            Assert.Equal(("En ingreso", ""), (todos[iViejo].Estado, todos[iViejo].NombreMembresia));

            // A nonzero id narrows the list to that single comprador.
            var uno = MmtComprador.Obtener(viejo.IdComprador).Single();
            Assert.Equal(viejo.NombreComercial, uno.NombreComercial);
        }

        [Fact]
        public void ActualizarAvanceNeverLowersTheProgress()
        {
            var comprador = Crear();
            // Each pair is (value set, value expected stored): 50 is stored, 30 after it leaves
            // 50, and 80 raises it to 80.
            foreach (var (avance, esperado) in new[] { (50, 50), (30, 50), (80, 80) })
            {
                comprador.AvanceIngreso = avance;
                comprador.ActualizarAvance();
                Assert.Equal(esperado, Leer(comprador.IdComprador).AvanceIngreso);
            }
        }

        [Fact]
        public void CompradorListadoPagesByRowAndFiltersWithoutRegardToCase()
        {
            string u = U();
            // The three names differ only in the case of "lst". The filter mixes case and
            // upper-cases the hex token, so the match has to ignore case across the whole
            // fragment.
            foreach (string nombre in new[] { "C lst" + u, "A LST" + u, "B Lst" + u }) Crear(nombre);
            string filtro = "lSt" + u.ToUpper();

            // The first argument is a 1-based starting row and the second a row count, over
            // matches ordered by name. Rows 1 and 2 are the "A" and "B" names, and starting at row
            // 3 with room for 10 leaves only the "C" name.
            Assert.Equal(new[] { "A LST" + u, "B Lst" + u }, CompradorListado.Get(1, 2, filtro).Select(c => c.Nombre));
            Assert.Equal(new[] { "C lst" + u }, CompradorListado.Get(3, 10, filtro).Select(c => c.Nombre));
            // A null filter lists everything, still capped at the 2 rows asked for.
            Assert.Equal(2, CompradorListado.Get(1, 2, null).Count());
        }

        [Fact]
        public void PlazoCreditoListsTheChosenAsSelectedAndTheOthersNot()
        {
            int c = Crear().IdComprador;
            var p1 = new MmtPlazoCredito { PlazoCredito = "30 " + U() };
            var p2 = new MmtPlazoCredito { PlazoCredito = "60 " + U() };
            p1.Insertar();
            p2.Insertar();
            var elegido = new MmtCompradorPlazoCredito { IdComprador = c, IdPlazoCredito = p1.IdPlazoCredito, Descripcion = "uno" };
            elegido.Insertar();
            elegido.Descripcion = "dos";
            elegido.Actualizar();

            // Obtener(c) lists every plazo de crédito with a flag for the one this comprador
            // chose, and fills the chosen one's assignment id, updated description and name.
            var lista = MmtCompradorPlazoCredito.Obtener(c);
            var sel = lista.Single(x => x.IdPlazoCredito == p1.IdPlazoCredito);
            Assert.True(sel.FormaPlazaCreditoSeleccionada);
            Assert.Equal((elegido.IdCompradorPlazoCredito, c, "dos", p1.PlazoCredito), (sel.IdCompradorPlazoCredito, sel.IdComprador, sel.Descripcion, sel.PlazoCredito));
            Assert.False(lista.Single(x => x.IdPlazoCredito == p2.IdPlazoCredito).FormaPlazaCreditoSeleccionada);
            // Without an argument, Obtener lists the assignments of all compradores.
            Assert.Contains(MmtCompradorPlazoCredito.Obtener(), x => x.IdCompradorPlazoCredito == elegido.IdCompradorPlazoCredito && x.IdComprador == c);

            elegido.Borrar();
            // After Borrar the plazo is still listed for the comprador, only no longer marked.
            Assert.False(MmtCompradorPlazoCredito.Obtener(c).Single(x => x.IdPlazoCredito == p1.IdPlazoCredito).FormaPlazaCreditoSeleccionada);
        }

        [Fact]
        public void FormaPagoBothClassesListTheChoicesAndTakeOutTheRemoved()
        {
            int c = Crear().IdComprador;
            var f1 = new MmtFormaPago { FormaPago = "Carta " + U() };
            var f2 = new MmtFormaPago { FormaPago = "Giro " + U() };
            f1.Insertar();
            f2.Insertar();

            // MmtCompradroFormaPago lists every forma de pago with a selection flag, while
            // MmtCompradorFormaPago further down lists only the comprador's current assignments.
            // Both must reflect the same stored rows.
            var elegida = new MmtCompradroFormaPago { IdComprador = c, IdFormaPago = f1.IdFormaPago, Descripcion = "uno" };
            elegida.Insertar();
            elegida.Descripcion = "dos";
            elegida.Actualizar();
            var lista = MmtCompradroFormaPago.Obtener(c);
            var sel = lista.Single(x => x.IdFormaPago == f1.IdFormaPago);
            Assert.Equal((true, "dos", f1.FormaPago), (sel.FormaPagoSeleccionada, sel.Descripcion, sel.FormaPago));
            Assert.False(lista.Single(x => x.IdFormaPago == f2.IdFormaPago).FormaPagoSeleccionada);
            Assert.Contains(MmtCompradroFormaPago.Obtener(), x => x.IdCompradorFormaPago == elegida.IdCompradorFormaPago);
            elegida.Borrar();
            // As with plazos, the removed choice stays in the list but unmarked.
            Assert.False(MmtCompradroFormaPago.Obtener(c).Single(x => x.IdFormaPago == f1.IdFormaPago).FormaPagoSeleccionada);

            var otra = new MmtCompradorFormaPago { IdComprador = c, IdFormaPago = f2.IdFormaPago };
            otra.Insertar();
            otra.UsuarioModifica = "web";
            otra.Actualizar();
            // Single shows that the f1 assignment removed above is no longer listed by
            // MmtCompradorFormaPago.
            Assert.Equal((f2.IdFormaPago, "web"), MmtCompradorFormaPago.Obtener(c).Select(x => (x.IdFormaPago, x.UsuarioModifica)).Single());
            Assert.Contains(MmtCompradorFormaPago.Obtener(), x => x.IdCompradorFormaPago == otra.IdCompradorFormaPago);
            // A row inserted through MmtCompradorFormaPago must show as selected through the other
            // class, so the two read the same assignments.
            Assert.True(MmtCompradroFormaPago.Obtener(c).Single(x => x.IdFormaPago == f2.IdFormaPago).FormaPagoSeleccionada);
            // UsuarioAnulacion is filled before Borrar here, whereas the classes further down pass
            // the user to Borrar("web") instead.
            otra.UsuarioAnulacion = "web";
            otra.Borrar();
            Assert.Empty(MmtCompradorFormaPago.Obtener(c));
            Assert.False(MmtCompradroFormaPago.Obtener(c).Single(x => x.IdFormaPago == f2.IdFormaPago).FormaPagoSeleccionada);
        }

        [Fact]
        public void PagoProveedorRoundTrip()
        {
            int c = Crear().IdComprador;
            // IdPagoProveedor is supplied by the caller, here reusing c so it differs between
            // runs. Only the plazo id is checked after the update.
            var pago = new MmtCompradorPagoProveedor { IdPagoProveedor = c, IdComprador = c, IdFormaPago = 1, IdProveedor = 2, IdPlazoCredito = 3 };
            pago.Insertar();
            pago.IdPlazoCredito = 4;
            pago.Actualizar();
            // The row is found by IdComprador because Obtener lists every pago.
            Assert.Equal(4, MmtCompradorPagoProveedor.Obtener().Single(p => p.IdComprador == c).IdPlazoCredito);

            pago.Borrar();
            Assert.DoesNotContain(MmtCompradorPagoProveedor.Obtener(), p => p.IdComprador == c);
        }

        [Fact]
        public void ImportacionObtenerFiltersByTypeAndBorrarTakesItOut()
        {
            var comprador = Crear();
            int c = comprador.IdComprador;
            // The two importaciones of the same comprador differ only in TipoImportacion, "D" and
            // "I", which Obtener(c, tipo) must keep apart.
            var directa = new MmtCompradorImportacion { IdComprador = c, IdPais = comprador.IdPais, Producto = "cafe", TipoImportacion = "D" };
            directa.Insertar();
            new MmtCompradorImportacion { IdComprador = c, IdPais = comprador.IdPais, Producto = "te", TipoImportacion = "I" }.Insertar();
            directa.Cantidad = "10 t";
            directa.Actualizar();

            var leida = MmtCompradorImportacion.Obtener(c, "D").Single();
            // NombrePais comes back through IdPais and matches the name Crear gave the country.
            Assert.Equal(("cafe", "10 t", "Pais " + comprador.IdPais), (leida.Producto, leida.Cantidad, leida.NombrePais));
            Assert.Equal("te", MmtCompradorImportacion.Obtener(c, "I").Single().Producto);

            directa.Borrar("web");
            Assert.Empty(MmtCompradorImportacion.Obtener(c, "D"));
        }

        [Fact]
        public void DistribucionRoundTripObtenerNumeroMaxAndBorrar()
        {
            int c = Crear().IdComprador;
            // With no rows, ObtenerNumeroMax of the empty list answers 1.
            Assert.Equal(1, new MmtCompradorDistribucion().ObtenerNumeroMax(MmtCompradorDistribucion.Obtener(c)));
            var miami = new MmtCompradorDistribucion { IdComprador = c, Ubicacion = "Miami" };
            miami.Insertar();
            miami.Ubicacion = "Dallas";
            // Actualizar changes the same row, so Miami is gone and only Dallas and Houston
            // remain.
            miami.Actualizar();
            new MmtCompradorDistribucion { IdComprador = c, Ubicacion = "Houston" }.Insertar();

            var lista = MmtCompradorDistribucion.Obtener(c);
            Assert.Equal(new[] { "Dallas", "Houston" }, lista.Select(x => x.Ubicacion).OrderBy(x => x));
            var siguiente = new MmtCompradorDistribucion();
            // With rows, ObtenerNumeroMax answers the list's highest IdDistribucion and also sets
            // the instance's own IdDistribucion one higher. For example, a maximum of 8 gives 8
            // and sets IdDistribucion to 9.
            Assert.Equal(lista.Max(x => x.IdDistribucion), siguiente.ObtenerNumeroMax(lista));
            Assert.Equal(lista.Max(x => x.IdDistribucion) + 1, siguiente.IdDistribucion);

            // Borrar on the renamed row removes it and leaves the other.
            miami.Borrar("web");
            Assert.Equal("Houston", MmtCompradorDistribucion.Obtener(c).Single().Ubicacion);
        }

        [Fact]
        public void DistribuidorRoundTripAndBorrar()
        {
            int c = Crear().IdComprador;
            var dist = new MmtCompradorDistribuidor { IdComprador = c, NombreDistribuidor = "Dist", Telefono = "555", Email = "d@mail.test" };
            dist.Insertar();
            dist.Telefono = "777";
            dist.Actualizar();
            var leido = MmtCompradorDistribuidor.Obtener(c).Single();
            Assert.Equal((dist.IdCompradorDistribuidor, "Dist", "777", "d@mail.test"), (leido.IdCompradorDistribuidor, leido.NombreDistribuidor, leido.Telefono, leido.Email));

            dist.Borrar("web");
            Assert.Empty(MmtCompradorDistribuidor.Obtener(c));
        }

        [Fact]
        public void FeriaRoundTripObtenerNumeroMaxAndBorrar()
        {
            int c = Crear().IdComprador;
            var feria = new MmtCompradorFeria { IdComprador = c, NombreFeria = "Fancy Food", Anio = 2012, RealizoCompras = "S", Producto = "cafe" };
            feria.Insertar();
            feria.Anio = 2013;
            feria.Actualizar();
            var lista = MmtCompradorFeria.Obtener(c);
            var leida = lista.Single();
            // Changing Anio through Actualizar keeps the other inserted fields as they were.
            Assert.Equal(("Fancy Food", 2013, "S", "cafe"), (leida.NombreFeria, leida.Anio, leida.RealizoCompras, leida.Producto));
            var siguiente = new MmtCompradorFeria();
            // This uses the same numbering rule as distribución: with one feria, the answer is its
            // id and the new instance gets that id plus one.
            Assert.Equal(feria.IdCompradorFeria, siguiente.ObtenerNumeroMax(lista));
            Assert.Equal(feria.IdCompradorFeria + 1, siguiente.IdCompradorFeria);

            feria.Borrar("web");
            Assert.Empty(MmtCompradorFeria.Obtener(c));
        }

        [Fact]
        public void ContactoRoundTripObtenerNumeroMaxAndBorrar()
        {
            int c = Crear().IdComprador;
            var contacto = new MmtCompradorContacto { IdComprador = c, Nombre = "Ana", Puesto = "Compras", Email = "ana@mail.test" };
            contacto.Insertar();
            contacto.Puesto = "Gerente";
            contacto.UsuarioModifica = "web";
            // A caller-set FechaModifica must be stored and read back exactly, down to the second.
            contacto.FechaModifica = new DateTime(2013, 4, 5, 6, 7, 8);
            contacto.Actualizar();

            var lista = MmtCompradorContacto.Obtener(c);
            var leido = lista.Single();
            Assert.Equal(("Ana", "Gerente", "web", new DateTime(2013, 4, 5, 6, 7, 8)), (leido.Nombre, leido.Puesto, leido.UsuarioModifica, leido.FechaModifica));
            // Obtener() with no argument lists the contactos of all compradores.
            Assert.Contains(MmtCompradorContacto.Obtener(), x => x.IdContacto == contacto.IdContacto);
            var siguiente = new MmtCompradorContacto();
            Assert.Equal(contacto.IdContacto, siguiente.ObtenerNumeroMax(lista));
            Assert.Equal(contacto.IdContacto + 1, siguiente.IdContacto);

            // UsuarioAnulacion is filled before Borrar, as with forma de pago.
            contacto.UsuarioAnulacion = "web";
            contacto.Borrar();
            Assert.Empty(MmtCompradorContacto.Obtener(c));
        }

        [Fact]
        public void CertificacionRoundTripWithItsNameAndBorrar()
        {
            int c = Crear().IdComprador;
            var catalogo = new MmtCertificacion { NombreCertificacion = "ISO " + U() };
            catalogo.Insertar();
            var cert = new MmtCompradorCertificacion { IdComprador = c, IdCertificacion = catalogo.IdCertificacion, Producto = "cafe", Importancia = "R" };
            cert.Insertar();
            cert.Importancia = "N";
            cert.Actualizar();
            var leida = MmtCompradorCertificacion.Obtener(c).Single();
            // NombreCertificacion is read from the catalog row through IdCertificacion.
            Assert.Equal((catalogo.NombreCertificacion, "cafe", "N"), (leida.NombreCertificacion, leida.Producto, leida.Importancia));

            cert.Borrar("web");
            Assert.Empty(MmtCompradorCertificacion.Obtener(c));
        }

        [Fact]
        public void ActividadInsertObtenerAndBorrarAll()
        {
            int c = Crear().IdComprador;
            // Each actividad only links the comprador to an activity id, here 1 and 2, and the
            // test keeps no key of its own for them.
            foreach (int actividad in new[] { 1, 2 }) new MmtCompradorActividad { IdComprador = c, IdActividadComercial = actividad }.Insertar();
            Assert.Equal(new[] { 1, 2 }, MmtCompradorActividad.Obtener(c).Select(a => a.IdActividadComercial).OrderBy(a => a));

            // Borrar on an instance with only IdComprador set removes every actividad of that
            // comprador at once.
            new MmtCompradorActividad { IdComprador = c }.Borrar();
            Assert.Empty(MmtCompradorActividad.Obtener(c));
        }
    }
}
