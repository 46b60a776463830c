/*
 * Integration tests that run the security classes against a live database: external and directory
 * users, roles, role assignments, forms, menus, accesses and the access log. Each test creates its
 * own rows and keys them with random ids from Id or with numbers from the static counter, so data
 * left by other tests or earlier runs does not match its queries. Some tests seed or adjust tables
 * directly through _db.Sql. One test changes the shared password-expiry setting in
 * mmt_configuracion and finishes by setting it to 30.
 */
using System;
using System.Linq;
using Xunit;

namespace Connecting.Core.Tests
{
    /// <summary>
    /// xUnit does not run tests in the same collection in parallel. Serial runs matter here because
    /// one test rewrites the shared configuration row.
    /// </summary>
    [Collection("db")]
    public class SeguridadTests
    {
        private readonly BaseDatos _db;
        /// <summary>
        /// Static, so the value keeps rising across every test in the class. It is always
        /// pre-incremented, so the first key handed out is 4001. It supplies form and menu keys and
        /// profile numbers.
        /// </summary>
        private static int _numero = 4000;

        public SeguridadTests(BaseDatos db)
        {
            _db = db;
        }

        /// <summary>
        /// Keeps the first 10 of the 32 hex digits of the GUID's "N" format (no hyphens). For
        /// example, prefix "seg" gives something like "seg.3f2a9c01b7".
        /// </summary>
        private static string Id(string prefijo)
        {
            return prefijo + "." + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        private static SegUsuario Usuario(string id, int rol)
        {
            // The fixed password "Clave1" is what the first test expects to read back unchanged
            // after the other updates.
            return new SegUsuario(id) { NombreUsuario = "Nombre " + id, CorreoElectronico = id + "@mail.test", Clave = "Clave1", IdRol = rol, UsuarioIngresa = "test" };
        }

        private static SegUsuario Crear(int rol)
        {
            // CrearUsuario also writes the role assignment for the user. The rollback test depends
            // on this.
            var usuario = Usuario(Id("seg"), rol);
            usuario.CrearUsuario();
            return usuario;
        }

        /// <summary>
        /// Reads the user into a fresh instance, so the assertions see stored values rather than
        /// the caller's in-memory fields.
        /// </summary>
        private static SegUsuario Cargar(string id)
        {
            var usuario = new SegUsuario(id);
            usuario.FillExterno();
            return usuario;
        }

        private static SegRol NuevoRol()
        {
            var rol = new SegRol { NombreRol = Id("rol"), UsuarioIngresa = "test" };
            rol.Insertar();
            return rol;
        }

        private static void Asignar(int rol, string usuario)
        {
            // Also used for ids that have no user row, such as "sin.ad". This shows that
            // assignments can exist without a matching user.
            new SegRolUsuario { IdRol = rol, IdUsuario = usuario, UsuarioIngresa = "test" }.Insertar();
        }

        [Fact]
        public void ExternalUserIsCreatedUpdatedAndListed()
        {
            var usuario = Crear(1);
            usuario.NombreUsuario = "Otro nombre";
            usuario.CorreoElectronico = "otro@mail.test";
            usuario.ActualizarExterno();
            usuario.ActualizarUltimoAcceso();
            usuario.Idioma = 2;
            usuario.ActualizarIdioma();
            // The static overload sets the profile by user id. The listing later reports it as
            // IdPerfil 77.
            SegUsuario.ActualizarPerfil(usuario.IdUsuario, 77);
            var leido = Cargar(usuario.IdUsuario);
            Assert.True(usuario.ExisteExterno());
            Assert.Equal("Otro nombre", leido.NombreUsuario);
            Assert.Equal("otro@mail.test", leido.CorreoElectronico);
            Assert.Equal("Clave1", leido.Clave);
            Assert.Equal(DateTime.Today, leido.UltimoAcceso.Date);
            Assert.Equal(2, leido.Idioma);
            Assert.Equal(2, SegUsuario.ObtenerIdioma(usuario.IdUsuario));
            // Single also checks that the listing returns exactly one row for the user, even after
            // the joins to role and profile.
            var listado = SegUsuario.ObtenerExterno().Single(u => u.IdUsuario == usuario.IdUsuario);
            Assert.Equal(1, listado.IdRol);
            Assert.Equal("Administrador", listado.NombreRol);
            Assert.Equal(77, listado.IdPerfil);
            Assert.Contains(SegUsuario.ObtenerExterno(1), u => u.IdUsuario == usuario.IdUsuario && u.NombreUsuario == "Otro nombre");
        }

        [Fact]
        public void CrearUsuarioLeavesNeitherUserNorRoleWhenTheRoleInsertFails()
        {
            // The user is built but not saved. The role row is inserted first, so CrearUsuario's
            // own insert of the same role assignment fails.
            var usuario = Usuario(Id("seg"), 2);
            Asignar(2, usuario.IdUsuario);

            Assert.ThrowsAny<Exception>(() => usuario.CrearUsuario());

            // The failed role insert must undo the user insert too. Only the assignment added
            // beforehand by the test remains, which is why exactly one role row is expected.
            Assert.False(usuario.ExisteExterno());
            Assert.Single(SegRolUsuario.Obtener(), r => r.IdUsuario == usuario.IdUsuario);
        }

        [Fact]
        public void FillExternoSetsTheRoleAndTheProfileOfTheUser()
        {
            string nit = Id("nit"), comision = Id("com");
            // Seeds a CRM partner and maps its commission to profile product 5. The socio
            // assertions then expect that mapping to surface as FormularioProducto.Cafe.
            _db.Sql("INSERT INTO mmt_socio_crm (nit, nombre_comercial, comision) VALUES ('" + nit + "', 'Socio SA', '" + comision + "');"
                + "INSERT INTO mmt_comision_perfil_prod (comision, id_perfil_prod) VALUES ('" + comision + "', 5)");
            var usuarioSocio = Usuario(Id("socio"), 2);
            var socio = new MmtSocio { Nit = nit, UsuarioIngresa = "test" };
            // Crear on the socio and the buyer saves the user and the given role assignment. It
            // sets IdSocio or IdComprador, which the assertions use as the expected profile.
            socio.Crear(usuarioSocio, new SegRolUsuario { IdRol = 2, IdUsuario = usuarioSocio.IdUsuario });
            var usuarioComprador = Usuario(Id("compr"), 3);
            var comprador = new MmtComprador { NombreComercial = "Comprador Inc", UsuarioIngresa = "test" };
            comprador.Crear(usuarioComprador, new SegRolUsuario { IdRol = 3, IdUsuario = usuarioComprador.IdUsuario });
            var admin = Crear(1);
            // The administrator is pointed at the socio's profile. FillExterno is still expected
            // to report profile 0 and empty names for an administrator.
            SegUsuario.ActualizarPerfil(admin.IdUsuario, socio.IdSocio);
            var sinRol = Usuario(Id("sinrol"), 0);
            // InsertarExterno writes only the user row and no role assignment. FillExterno must
            // then give IdRol 0 and an empty role name rather than failing.
            sinRol.InsertarExterno();

            var s = Cargar(usuarioSocio.IdUsuario);
            Assert.True(s.EsSocio && !s.EsComprador && !s.EsAdministrador);
            Assert.Equal(socio.IdSocio, s.IdPerfil);
            Assert.Equal("Socio SA", s.NombrePerfil);
            Assert.Equal(TipoPerfil.Socio, s.TipoPerfilSeleccionado);
            Assert.Equal(FormularioProducto.Cafe, s.FormularioProductoAsociado);
            Assert.Equal("-", s.NitCrm);

            var c = Cargar(usuarioComprador.IdUsuario);
            Assert.True(c.EsComprador && !c.EsSocio && !c.EsAdministrador);
            Assert.Equal("Comprador Inc", c.NombrePerfil);
            Assert.Equal(TipoPerfil.Comprador, c.TipoPerfilSeleccionado);
            Assert.Equal(FormularioProducto.Ninguno, c.FormularioProductoAsociado);

            var a = Cargar(admin.IdUsuario);
            Assert.True(a.EsAdministrador && !a.EsSocio && !a.EsComprador);
            Assert.Equal(0, a.IdPerfil);
            Assert.Equal("", a.NombrePerfil);
            Assert.Equal("", a.NitCrm);
            Assert.Equal(TipoPerfil.Administrador, a.TipoPerfilSeleccionado);

            var n = Cargar(sinRol.IdUsuario);
            Assert.Equal(sinRol.NombreUsuario, n.NombreUsuario);
            Assert.Equal(0, n.IdRol);
            Assert.Equal("", n.Rol.NombreRol);
            Assert.False(n.EsSocio || n.EsComprador || n.EsAdministrador);

            var porComprador = new SegUsuario();
            // Fill with an int looks the user up by buyer id rather than by user id. It fills the
            // same profile fields.
            porComprador.Fill(comprador.IdComprador);
            Assert.Equal(usuarioComprador.IdUsuario, porComprador.IdUsuario);
            Assert.Equal(comprador.IdComprador, porComprador.IdPerfil);
            Assert.Equal(TipoPerfil.Comprador, porComprador.TipoPerfilSeleccionado);
        }

        [Fact]
        public void CambiarContraseñaExternoSetsTheExpiryFromTheConfiguration()
        {
            var usuario = Crear(2);
            string clave = SegUsuario.GenerarClaveTemporal();
            // A temporary password is five digits followed by five uppercase letters.
            Assert.Matches("^[0-9]{5}[A-Z]{5}$", clave);
            // 200 samples give 1000 digit and 1000 letter positions. Finding '9' and 'Z' shows the
            // top of each range can be produced.
            string claves = string.Concat(Enumerable.Range(0, 200).Select(i => SegUsuario.GenerarClaveTemporal()));
            Assert.Contains('9', claves);
            Assert.Contains('Z', claves);
            _db.Sql("UPDATE mmt_configuracion SET dias_vencimiento_clave = 10");
            usuario.Clave = clave;
            usuario.EsClaveTemporal = "S";
            // Saves the new password and computes its expiry as today plus the configured days.
            // With 10 days, the stored expiry date is today plus 10.
            usuario.CambiarContraseñaExterno();

            var leido = Cargar(usuario.IdUsuario);
            Assert.Equal(10, leido.ObtenerFechaVencimientoClave());
            Assert.Equal(DateTime.Today.AddDays(10), leido.FechaExpiracionClave.Date);
            Assert.True(leido.ClaveVigente());
            Assert.Equal("S", leido.EsClaveTemporal);
            Assert.True(leido.ClaveValida(clave));
            // Password checks are case- and whitespace-sensitive: the lowercased form and the form
            // with a trailing space both fail.
            Assert.False(leido.ClaveValida(clave.ToLower()));
            Assert.False(leido.ClaveValida(clave + " "));

            _db.Sql("UPDATE mmt_configuracion SET dias_vencimiento_clave = 0");
            // With 0 days, the password is expected to stop being current right after the change.
            usuario.CambiarContraseñaExterno();
            Assert.False(Cargar(usuario.IdUsuario).ClaveVigente());
            // Puts the shared setting back to 30 for the tests that follow.
            _db.Sql("UPDATE mmt_configuracion SET dias_vencimiento_clave = 30");
        }

        [Fact]
        public void AnularExternoByUserOrByProfileTakesTheUserOut()
        {
            var porUsuario = Crear(2);
            var porPerfil = Crear(3);
            var otro = Crear(3);
            // Multiplying by 1000 gives a profile number far from the small ones used elsewhere.
            // For example, 4005 becomes 4005000.
            int perfil = ++_numero * 1000;
            SegUsuario.ActualizarPerfil(porPerfil.IdUsuario, perfil);

            porUsuario.AnularExterno("admin");
            // This overload is called on an empty instance and annuls every user holding the
            // profile. Here that is porPerfil only.
            new SegUsuario().AnularExterno(perfil, "admin");

            foreach (var anulado in new[] { porUsuario, porPerfil })
            {
                Assert.False(anulado.ExisteExterno());
                Assert.DoesNotContain(SegUsuario.ObtenerExterno(), u => u.IdUsuario == anulado.IdUsuario);
                // Once annulled, FillExterno finds nothing, so the name keeps its empty default.
                Assert.Equal("", Cargar(anulado.IdUsuario).NombreUsuario);
            }
            Assert.True(otro.ExisteExterno());
            Assert.Contains(SegUsuario.ObtenerExterno(), u => u.IdUsuario == otro.IdUsuario);
        }

        [Fact]
        public void ObtenerTipoUsuarioAndIdiomaTellDirectoryExternalAndUnknownUsers()
        {
            var externo = Crear(2);
            var ad = new SegUsuario(Id("ad")) { NombreUsuario = "Usuario AD" };
            ad.InsertarAd();
            var desconocido = new SegUsuario(Id("nadie"));

            // The codes are 2 for an external user, 1 for a directory user and 0 for an id found
            // in neither.
            foreach (var u in new[] { externo, ad, desconocido }) u.ObtenerTipoUsuario();

            Assert.Equal(2, externo.TipoUsuario);
            Assert.Equal(1, ad.TipoUsuario);
            Assert.Equal(0, desconocido.TipoUsuario);
            // An unknown user falls back to language 1.
            Assert.Equal(1, SegUsuario.ObtenerIdioma(desconocido.IdUsuario));
        }

        [Fact]
        public void DirectoryUserIsInsertedUpdatedAndListed()
        {
            var ad = new SegUsuario(Id("ad")) { NombreUsuario = "Primero", CorreoElectronico = "ad@mail.test" };
            ad.InsertarAd();
            ad.NombreUsuario = "Segundo";
            ad.ActualizarAd();
            var rol = NuevoRol();
            Asignar(rol.IdRol, ad.IdUsuario);
            // "sin.ad" has a role row but no directory user. The assertions check the fallbacks
            // for that case.
            Asignar(rol.IdRol, "sin.ad");
            ad.FillAd();

            Assert.True(ad.ExisteAd());
            Assert.False(new SegUsuario("sin.ad").ExisteAd());
            Assert.Equal("Segundo", SegUsuario.ObtenerNombre(ad.IdUsuario));
            // When no directory user exists, ObtenerNombre returns the id itself.
            Assert.Equal("sin.ad", SegUsuario.ObtenerNombre("sin.ad"));
            Assert.Contains(SegUsuario.Obtener(), u => u.IdUsuario == ad.IdUsuario && u.NombreUsuario == "Segundo");
            // The role listing includes assigned ids without a directory user, with an empty name.
            // The rows are expected in the order shown: the "ad." id before "sin.ad".
            Assert.Equal(new[] { ad.IdUsuario + "=Segundo", "sin.ad=" },
                SegUsuario.Obtener(rol.IdRol).Select(u => u.IdUsuario + "=" + u.NombreUsuario));
            Assert.Equal(rol.NombreRol, ad.Rol.NombreRol);
            // The new role is none of the administrator, socio or buyer roles, so none of the role
            // flags are set.
            Assert.False(ad.EsAdministrador || ad.EsSocio || ad.EsComprador);
        }

        [Fact]
        public void SegUsuarioExternoIsInsertedUpdatedListedAndAnnulled()
        {
            var usuario = new SegUsuarioExterno(Id("ext")) { NombreUsuario = "Externo", Clave = "abc" };
            usuario.Insertar();
            usuario.NombreUsuario = "Externo dos";
            usuario.CorreoElectronico = "ext@mail.test";
            usuario.Actualizar();
            var rol = NuevoRol();
            Asignar(rol.IdRol, usuario.IdUsuario);

            var leido = new SegUsuarioExterno(usuario.IdUsuario);
            leido.Fill();
            Assert.Equal("ext@mail.test", leido.CorreoElectronico);
            // A newly inserted SegUsuarioExterno has state "A". Anular changes it to "B", and
            // Obtener then leaves the user out.
            Assert.Equal("A", leido.IdEstado);
            Assert.Equal("Externo dos", SegUsuarioExterno.ObtenerNombre(usuario.IdUsuario));
            Assert.Equal("x.y", SegUsuarioExterno.ObtenerNombre("x.y"));
            Assert.Contains(SegUsuarioExterno.Obtener(), u => u.IdUsuario == usuario.IdUsuario && u.Clave == "abc");
            // The role is new and has only this user, so Single holds.
            Assert.Equal("Externo dos", SegUsuarioExterno.Obtener(rol.IdRol).Single().NombreUsuario);

            usuario.Anular("admin");
            leido.Fill();
            Assert.Equal("B", leido.IdEstado);
            Assert.DoesNotContain(SegUsuarioExterno.Obtener(), u => u.IdUsuario == usuario.IdUsuario);
        }

        [Fact]
        public void SegUsuarioExternoExisteChecksThePasswordAndFillsTheUser()
        {
            var usuario = new SegUsuarioExterno(Id("ext")) { NombreUsuario = "Login", CorreoElectronico = "l@mail.test", Clave = "Secreta" };
            usuario.Insertar();

            var mal = new SegUsuarioExterno(usuario.IdUsuario) { Clave = "secreta" };
            var bien = new SegUsuarioExterno(usuario.IdUsuario) { Clave = "Secreta" };

            // The stored password is "Secreta", and Existe compares case-sensitively. On a
            // mismatch nothing is filled and the name stays empty.
            Assert.False(mal.Existe());
            Assert.Equal("", mal.NombreUsuario);
            Assert.True(bien.Existe());
            Assert.Equal("Login", bien.NombreUsuario);
            Assert.Equal("l@mail.test", bien.CorreoElectronico);
        }

        [Fact]
        public void SegRolIsInsertedUpdatedFilledAndDeleted()
        {
            var rol = NuevoRol();
            // Ids 1 to 3 belong to existing roles used elsewhere (1 is Administrador and 2 is
            // Socio in these tests), so a new role gets a larger id.
            Assert.True(rol.IdRol > 3);
            rol.NombreRol = "Renombrado " + rol.IdRol;
            rol.Actualizar();
            var usuario = Crear(2);
            var conRol = Id("conrol");
            Asignar(rol.IdRol, conRol);

            Assert.Equal(rol.NombreRol, SegRol.Obtener().Single(r => r.IdRol == rol.IdRol).NombreRol);
            Assert.Equal(rol.IdRol, SegRol.Fill(conRol).IdRol);
            Assert.Equal("Socio", SegRol.Fill(usuario.IdUsuario).NombreRol);
            // For an id with no assignment, Fill returns a role with id 0 and an empty name
            // instead of null.
            Assert.Equal(0, SegRol.Fill(Id("sinrol")).IdRol);
            Assert.Equal("", SegRol.Fill(Id("sinrol")).NombreRol);

            var borrado = NuevoRol();
            borrado.Borrar();
            Assert.DoesNotContain(SegRol.Obtener(), r => r.IdRol == borrado.IdRol);
        }

        [Fact]
        public void SegRolUsuarioIsInsertedListedAndDeleted()
        {
            var rol = NuevoRol();
            var otroRol = NuevoRol();
            // The ids are built so their alphabetical order is a, b, c while the insert order is
            // b, a, c. The listing is expected in alphabetical order.
            string b = Id("b"), a = "a" + b, c = "c" + b;
            foreach (var u in new[] { b, a, c }) Asignar(rol.IdRol, u);
            Asignar(otroRol.IdRol, a);
            var rolUsuario = new SegRolUsuario { IdRol = rol.IdRol, IdUsuario = c };
            // Actualizar on the existing pair (rol, c) leaves the listing unchanged.
            rolUsuario.Actualizar();

            Assert.Equal(new[] { a, b, c }, SegRolUsuario.Obtener().Where(r => r.IdRol == rol.IdRol).Select(r => r.IdUsuario));
            rolUsuario.Borrar();
            Assert.Equal(new[] { a, b }, SegRolUsuario.Obtener().Where(r => r.IdRol == rol.IdRol).Select(r => r.IdUsuario));
            // Borrar with a user id removes that user from every role, including otroRol.
            new SegRolUsuario().Borrar(a);
            Assert.DoesNotContain(SegRolUsuario.Obtener(), r => r.IdUsuario == a);
            // Deletes whatever remains for the role, here only b.
            new SegRolUsuario { IdRol = rol.IdRol }.BorrarTodosXRol();
            Assert.DoesNotContain(SegRolUsuario.Obtener(), r => r.IdRol == rol.IdRol);
        }

        [Fact]
        public void SegFormularioIsInsertedUpdatedListedAndDeleted()
        {
            // The form key comes from the counter, so it does not collide with forms inserted by
            // other tests.
            var formulario = new SegFormulario { Formulario = ++_numero, NombreFormulario = "frmPrueba", DescripcionFormulario = "Prueba" };
            formulario.Insertar();
            formulario.DescripcionFormularioIngles = "Test";
            formulario.Actualizar();

            var leido = SegFormulario.Obtener().Single(f => f.Formulario == formulario.Formulario);
            Assert.Equal("frmPrueba", leido.NombreFormulario);
            Assert.Equal("Prueba", leido.DescripcionFormulario);
            Assert.Equal("Test", leido.DescripcionFormularioIngles);

            formulario.Borrar();
            Assert.DoesNotContain(SegFormulario.Obtener(), f => f.Formulario == formulario.Formulario);
        }

        [Fact]
        public void MenusListRootAccessesOfTheRoleAndAccesosTheNonRootFormsOfAMenu()
        {
            var rol = NuevoRol();
            var otroRol = NuevoRol();
            // Menu 5 has a fixed id rather than a counter value. It gets a root access for the
            // role below but is expected to be absent from the role's menus.
            int primero = ++_numero, segundo = ++_numero, excluido = 5;
            int raiz = ++_numero, hijo = ++_numero, ajeno = ++_numero;
            foreach (var m in new[] { primero, segundo, excluido })
                new SegMenu { IdMenu = m, DescripcionMenu = "Menu " + m, DescripcionMenuIngles = "Menu en " + m }.Insertar();
            foreach (var f in new[] { raiz, hijo, ajeno })
                new SegFormulario { Formulario = f, NombreFormulario = "frm" + f, DescripcionFormulario = "Desc " + f }.Insertar();
            // The order is set to the negated key. Because segundo is greater than primero, it
            // gets the lower value: for example, 4011 gives -4011 and 4010 gives -4010. The
            // expected menu order is segundo, then primero.
            _db.Sql("UPDATE seg_menu SET orden = pk_menu * -1 WHERE pk_menu IN (" + primero + "," + segundo + ")");
            // The image path is built in SQL with the || concatenation operator. UrlImagen later
            // reads it back as "img/" plus the form key.
            _db.Sql("UPDATE seg_formulario SET path_imagen = 'img/' || pk_formulario WHERE pk_formulario = " + hijo);
            foreach (var (f, r, m) in new[] { (raiz, rol, segundo), (raiz, rol, primero), (raiz, rol, excluido), (hijo, rol, segundo), (ajeno, otroRol, segundo) })
                new SegAcceso { IdFormulario = f, IdRol = r.IdRol, IdMenu = m }.Insertar();
            // Only raiz and ajeno are root forms. Roots decide which menus the role sees, and
            // non-root forms are what SegAcceso.Obtener lists.
            _db.Sql("UPDATE seg_acceso SET es_raiz = 'S' WHERE pk_fk_formulario IN (" + raiz + "," + ajeno + ")");

            var menus = SegMenu.Obtener(rol.IdRol);
            Assert.Equal(new[] { segundo, primero }, menus.Select(m => m.IdMenu));
            Assert.Equal("Menu en " + segundo, menus[0].DescripcionMenuIngles);
            Assert.Equal(raiz, menus[0].IdFormulario);
            Assert.Equal("frm" + raiz, menus[0].NombreFormulario);

            var accesos = SegAcceso.Obtener(segundo, rol.IdRol);
            // Within menu segundo, raiz is a root form and ajeno belongs to the other role, so
            // hijo is the only access left.
            Assert.Equal(hijo, accesos.Single().IdFormulario);
            Assert.Equal("Desc " + hijo, accesos[0].DescripcionFormulario);
            Assert.Equal("img/" + hijo, accesos[0].UrlImagen);
            // Menu primero has only the root access, so it has no non-root forms to list.
            Assert.Empty(SegAcceso.Obtener(primero, rol.IdRol));
        }

        [Fact]
        public void BitacoraAccesoIsInsertedAndRead()
        {
            // A unique profile number lets Single pick out this entry among all rows in the access
            // log.
            int perfil = ++_numero;
            // The timestamp has whole seconds, so reading it back can be compared exactly with
            // Equal.
            var fecha = new DateTime(2024, 5, 6, 7, 8, 9);
            new BitacoraAcceso { IdPerfil = perfil, Fecha = fecha, TipoAcceso = "Login" }.Insertar();

            var leido = new BitacoraAcceso().Get().Single(b => b.IdPerfil == perfil);
            Assert.Equal(fecha, leido.Fecha);
            Assert.Equal("Login", leido.TipoAcceso);
        }
    }
}
