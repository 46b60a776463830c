/*
 * Tests for partner registration and lifecycle against the shared database. Helpers seed a CRM row
 * with raw SQL, register the partner with its user and role through MmtSocio.Crear, and read the
 * partner back with Fill. Nits made from Guid fragments keep rows from different tests apart in
 * the shared tables. The tests cover the product profile derived from CRM codes, state and
 * membership changes together with the notes they write, voiding, progress, mail collection,
 * notes, CRM reads and the paged listing.
 */
using System;
using System.Linq;
using Xunit;

namespace Connecting.Core.Tests
{
    /// <summary>
    /// Shares the "db" collection fixture and runs serially with the other classes in it.
    /// </summary>
    [Collection("db")]
    public class SocioTests
    {
        private readonly BaseDatos _db;

        public SocioTests(BaseDatos db)
        {
            _db = db;
        }

        private static string Unico(string prefijo)
        {
            // Takes the first 12 hex digits of a new Guid, so "N" gives a 13-character nit.
            return prefijo + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        private void Crm(string nit, string nombre, string comision = "", string sector = "", string comite = "", string correo = "")
        {
            // Fixed values are derived from the arguments: razon_social is "RS " plus the name,
            // codigo_sap is "SAP" plus the nit, the phone is 555 and the address is "Dir " plus
            // the name. The asserts below expect exactly these.
            _db.Sql("INSERT INTO mmt_socio_crm (nit, nombre_comercial, razon_social, correo, codigo_sap, comision, sector, comite, telefono, direccion)"
                + $" VALUES ('{nit}', '{nombre}', 'RS {nombre}', '{correo}', 'SAP{nit}', '{comision}', '{sector}', '{comite}', '555', 'Dir {nombre}')");
        }

        /// <summary>Registra el socio de un nit del CRM como lo hace el portal: socio, usuario y rol Socio.</summary>
        private static MmtSocio Registrar(string nit, string usuario)
        {
            var socio = new MmtSocio { Nit = nit, UsuarioIngresa = usuario };
            // Crear writes the partner, the user and the role together. The names and address
            // checked later come from the CRM row, so that row must exist before this call.
            socio.Crear(new SegUsuario(usuario) { NombreUsuario = usuario, CorreoElectronico = usuario + "@mail.test", NitCrm = nit },
                new SegRolUsuario { IdRol = 2, IdUsuario = usuario, UsuarioIngresa = usuario });
            return socio;
        }

        private MmtSocio NuevoSocio(string nombre = "Socio", string comision = "", string sector = "", string comite = "", string correo = "")
        {
            string nit = Unico("N");
            Crm(nit, nombre, comision, sector, comite, correo);
            // The user id is always the nit plus ".u", which later tests use to find the user and
            // its mail.
            return Registrar(nit, nit + ".u");
        }

        private static MmtSocio Leer(int id)
        {
            var socio = new MmtSocio { IdSocio = id };
            // Fill loads the partner by IdSocio alone.
            socio.Fill();
            return socio;
        }

        [Fact]
        public void CrearWritesSocioUserAndRoleWithAnIdFromTheSequence()
        {
            string comision = Unico("COM");
            // Maps the commission to product profile 3, which the user later reports as
            // FormularioProducto.Ornamental.
            _db.Sql($"INSERT INTO mmt_comision_perfil_prod (comision, id_perfil_prod) VALUES ('{comision}', 3)");

            var socio = NuevoSocio("Flores del Valle", comision: comision);
            var leido = Leer(socio.IdSocio);
            var usuario = new SegUsuario(socio.Nit + ".u");
            usuario.FillExterno();

            // After registration the sequence returns the next value, the new partner's id plus
            // one.
            Assert.Equal(socio.IdSocio + 1, MmtSocio.ObtenerId());
            Assert.Equal(socio.Nit, leido.Nit);
            Assert.Equal("Flores del Valle", leido.NombreComercial);
            Assert.Equal("RS Flores del Valle", leido.RazonSocial);
            Assert.Equal("Dir Flores del Valle", leido.Direccion);
            Assert.Equal(3, leido.IdPerfilProducto);
            Assert.Equal(0, leido.AvanceIngreso);
            Assert.Empty(leido.DocumentosAdjuntos);
            Assert.Equal("SAP" + socio.Nit, MmtSocio.GetCodigoSap(socio.IdSocio));
            // An id with no partner gives string.Empty rather than throwing.
            Assert.Equal(string.Empty, MmtSocio.GetCodigoSap(socio.IdSocio + 1));
            Assert.Equal("/Store/Socios/SAP" + socio.Nit + "/", leido.ObtenerBasePathAdjuntos());
            Assert.Equal(socio.IdSocio, MmtSocio.Existe(socio.Nit));
            Assert.True(usuario.EsSocio);
            Assert.Equal(socio.IdSocio, usuario.IdPerfil);
            Assert.Equal("Flores del Valle", usuario.NombrePerfil);
            Assert.Equal(FormularioProducto.Ornamental, usuario.FormularioProductoAsociado);
        }

        [Fact]
        public void CrearLeavesNothingWhenTheRoleInsertFails()
        {
            string nit = Unico("N"), usuario = nit + ".u";
            Crm(nit, "Fallido");
            // The role row is inserted in advance, so the role insert inside Crear fails. The
            // checks below show that neither the partner nor the user is left behind.
            new SegRolUsuario { IdRol = 2, IdUsuario = usuario }.Insertar();

            Assert.ThrowsAny<Exception>(() => Registrar(nit, usuario));

            Assert.Equal(0, MmtSocio.Existe(nit));
            Assert.Empty(MmtSocio.Obtener(nit));
            Assert.False(new SegUsuario(usuario).ExisteExterno());
        }

        [Fact]
        public void TheProductProfileComesFromTheCommissionSectorOrCommitteeOfTheCrm()
        {
            string sector = Unico("SEC"), comite = Unico("CTE");
            // Sector and committee codes share the commission-to-profile table. A code with no
            // mapping yields profile 0.
            _db.Sql($"INSERT INTO mmt_comision_perfil_prod (comision, id_perfil_prod) VALUES ('{sector}', 4), ('{comite}', 6)");

            Assert.Equal(4, MmtSocio.ObtenerPerfilProducto(NuevoSocio(sector: sector).IdSocio));
            Assert.Equal(6, MmtSocio.ObtenerPerfilProducto(NuevoSocio(comite: comite).IdSocio));
            Assert.Equal(0, MmtSocio.ObtenerPerfilProducto(NuevoSocio(comision: Unico("OTRA")).IdSocio));
        }

        [Fact]
        public void ObtenerFiltersByNitAndListsAllWithoutIt()
        {
            var uno = NuevoSocio("Muebles Uno");
            var dos = NuevoSocio("Muebles Dos");

            var socio = MmtSocio.Obtener(uno.Nit).Single();

            Assert.Equal(uno.IdSocio, socio.IdSocio);
            Assert.Equal("Muebles Uno", socio.NombreComercial);
            Assert.Equal("SAP" + uno.Nit, socio.CodigoSap);
            // A partner with no membership lists an empty membership name, not null.
            Assert.Equal("", socio.NombreMembresia);
            // An empty nit turns off the filter and lists every partner.
            var todos = MmtSocio.Obtener("").Select(s => s.IdSocio).ToList();
            Assert.Contains(uno.IdSocio, todos);
            Assert.Contains(dos.IdSocio, todos);
        }

        [Fact]
        public void LifecycleSetsStateAndMembershipAndWritesItsNotes()
        {
            var socio = NuevoSocio();
            // Membership ids come from the partner id: partner 42 gives 1000084 and 1000085.
            int oro = 1000000 + socio.IdSocio * 2, plata = oro + 1;
            _db.Sql($"INSERT INTO mmt_membresia (id_membresia, nombre_membresia) VALUES ({oro}, 'Oro'), ({plata}, 'Plata')");

            // Finalizado sets state "F". Aprobado sets "A" and the membership, and the listing
            // shows the state as "Aprobado" with the membership name.
            socio.Finalizado("adm");
            Assert.Equal("F", Leer(socio.IdSocio).Estado);

            socio.Aprobado(oro.ToString(), "adm");
            Assert.Equal("A", Leer(socio.IdSocio).Estado);
            Assert.Equal(oro.ToString(), Leer(socio.IdSocio).IdMembresia);
            var listado = MmtSocio.Obtener(socio.Nit).Single();
            Assert.Equal("Aprobado", listado.Estado);
            Assert.Equal("Oro", listado.NombreMembresia);

            socio.CambiarMembresia(plata.ToString(), "Plata", "adm");
            Assert.Equal("Plata", socio.ObtenerNombreMembresia());

            // DesAprobado returns the state to "F" and clears the membership, so its name reads
            // back as "".
            socio.DesAprobado("adm");
            var leido = Leer(socio.IdSocio);
            Assert.Equal("F", leido.Estado);
            Assert.Null(leido.IdMembresia);
            Assert.Equal("", socio.ObtenerNombreMembresia());

            var notas = MmtNota.Obtener(socio.IdSocio).ToList();
            // Each of the four state and membership calls writes one note with the acting user.
            // The notes are sorted ordinally because the test does not rely on their stored order.
            Assert.Equal(new[] { "Expediente aprobado.", "Expediente desautorizado.", "La membresia ha sido cambiada de Oro a Plata.", "Solicitud de ingreso finalizada" },
                notas.Select(n => n.Descripcion).OrderBy(d => d, StringComparer.Ordinal));
            Assert.All(notas, n => Assert.Equal("adm", n.UsuarioIngresa));
        }

        [Fact]
        public void AnularTakesTheSocioOutOfEveryLookUp()
        {
            var socio = NuevoSocio("Anulado");

            // After voiding, Fill returns an empty nit and the partner drops out of the name, nit,
            // list and existence lookups.
            socio.Anular("adm");

            Assert.Equal("", Leer(socio.IdSocio).Nit);
            Assert.Equal("", MmtSocio.GetName(socio.IdSocio));
            Assert.Empty(MmtSocio.Obtener(socio.Nit));
            Assert.DoesNotContain(socio.IdSocio, MmtSocio.Obtener("").Select(s => s.IdSocio));
            Assert.Equal(0, MmtSocio.Existe(socio.Nit));
        }

        [Fact]
        public void ActualizarAvanceNeverLowersTheProgress()
        {
            var socio = NuevoSocio();

            socio.AvanceIngreso = 40;
            // The second, lower value is ignored, so the stored progress stays at the highest
            // value saved: 40 and then 20 leave 40.
            socio.ActualizarAvance();
            socio.AvanceIngreso = 20;
            socio.ActualizarAvance();

            Assert.Equal(40, Leer(socio.IdSocio).AvanceIngreso);
        }

        [Fact]
        public void ObtenerCorreoJoinsTheCrmMailWithTheMailsOfActiveUsers()
        {
            var socio = NuevoSocio(correo: "crm@socio.test");
            string activo = socio.Nit + ".b", inactivo = socio.Nit + ".c";
            foreach (var id in new[] { activo, inactivo })
                new SegUsuario(id) { NombreUsuario = id, CorreoElectronico = id + "@mail.test", IdPerfil = socio.IdSocio, IdRol = 2 }.CrearUsuario();
            new SegUsuario(inactivo).AnularExterno("adm");

            // Returns one comma-separated string holding the active users' mails, including the
            // ".u" user from registration, plus the CRM mail. The assert sorts the parts because
            // their order is not fixed.
            var correos = socio.ObtenerCorreo().Split(',');

            Assert.Equal(new[] { socio.Nit + ".b@mail.test", socio.Nit + ".u@mail.test", "crm@socio.test" }, correos.OrderBy(c => c, StringComparer.Ordinal));
        }

        [Fact]
        public void MmtNotaRoundTripAndProfileName()
        {
            var socio = NuevoSocio("Con Notas");
            var nota = new MmtNota { Descripcion = "Primera", IdPerfil = socio.IdSocio, UsuarioIngresa = "adm" };
            nota.Insertar();
            new MmtNota { Descripcion = "Segunda", IdPerfil = socio.IdSocio, UsuarioIngresa = "adm" }.Insertar();

            nota.Descripcion = "Corregida";
            nota.Actualizar();
            Assert.Equal(new[] { "Corregida", "Segunda" }, MmtNota.Obtener(socio.IdSocio).Select(n => n.Descripcion).OrderBy(d => d));

            nota.Borrar();
            Assert.Equal("Segunda", MmtNota.Obtener(socio.IdSocio).Single().Descripcion);
            Assert.Equal("Con Notas", MmtNota.ObtenerNombrePerfil(socio.IdSocio));
            // A profile id with no partner gives the empty string.
            Assert.Equal("", MmtNota.ObtenerNombrePerfil(-1));
        }

        [Fact]
        public void SocioCrmFillObtenerAndEsSectorCafe()
        {
            var cafe = NuevoSocio("Cafetal", comision: "C1", sector: "AGRICOLA", comite: "CAFES", correo: "cafe@crm.test");
            var fabrica = NuevoSocio("Fabrica", sector: "MANUFACTURA", comite: "CAFES");
            var servicio = NuevoSocio("Servicio", sector: "SERVICIOS");

            var crm = new SocioCrm { Nit = cafe.Nit };
            crm.Fill();

            Assert.Equal(new[] { "Cafetal", "RS Cafetal", "cafe@crm.test", "SAP" + cafe.Nit, "C1", "AGRICOLA", "555", "Dir Cafetal" },
                new[] { crm.NombreComercial, crm.RazonSocial, crm.Correo, crm.CodigoSap, crm.Comision, crm.Sector, crm.Telefono, crm.Direccion });
            // Obtener formats names as "[nit] - name". It includes the AGRICOLA and MANUFACTURA
            // partners but not the SERVICIOS one.
            var nombres = SocioCrm.Obtener().Select(s => s.NombreComercial).ToList();
            Assert.Contains($"[{cafe.Nit}] - Cafetal", nombres);
            Assert.Contains($"[{fabrica.Nit}] - Fabrica", nombres);
            Assert.DoesNotContain($"[{servicio.Nit}] - Servicio", nombres);
            // Both partners share the CAFES committee, yet only the AGRICOLA one counts as a
            // coffee-sector partner.
            Assert.True(SocioCrm.EsSectorCafe(cafe.IdSocio));
            Assert.False(SocioCrm.EsSectorCafe(fabrica.IdSocio));
        }

        [Fact]
        public void SocioListadoPagesByRowAndFiltersWithoutRegardToCase()
        {
            string marca = Unico("Lst");
            // Only CRM rows are written here, with no registration, in the order C, A, B.
            foreach (var letra in new[] { "C", "A", "B" }) Crm(Unico("N"), marca + " " + letra);

            // The listing sorts by name, so with A, B, C the arguments (1, 1) yield B and (0, 9)
            // yield all three. The filter matches whatever the letter case.
            var pagina = SocioListado.Get(1, 1, marca.ToLower()).Single();
            var todos = SocioListado.Get(0, 9, marca.ToUpper()).ToList();
            var uno = SocioListado.Get(pagina.Id).Single();

            Assert.Equal($"[{pagina.Id}] {marca} B", pagina.Nombre);
            Assert.Equal(new[] { "A", "B", "C" }, todos.Select(s => s.Nombre.Substring(s.Nombre.Length - 1)));
            // Looking up a single row by Id formats the name with " - " after the bracket, while
            // the paged form uses a plain space.
            Assert.Equal($"[{pagina.Id}] - {marca} B", uno.Nombre);
        }
    }
}
