/*
 * Integration tests for the library's catalog classes against the shared "db" database. Each test
 * marks its rows with a fresh prefix or key and reads back only those, so rows from other tests
 * never change a result. Most catalog checks go through Ronda, which inserts, renames, lists and
 * removes a pair of rows and checks the order Obtener gives. The rest check generated keys,
 * columns Actualizar leaves alone, Fill, filtering by record state, URL parameter parsing, raw
 * queries and the per-user exporter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Connecting.Core.Tests
{
    [Collection("db")]
    public class CatalogoTests
    {
        /// <summary>
        /// The collection fixture, used here only for raw SQL into tables the tests fill by hand.
        /// </summary>
        private readonly BaseDatos _db;
        /// <summary>
        /// Hand-made keys: each use takes ++_id, so keys never repeat within a run, and a start
        /// below 1000000000 leaves ample room before int overflow.
        /// </summary>
        private static int _id = new Random().Next(100000, 1000000000);

        public CatalogoTests(BaseDatos db)
        {
            _db = db;
        }

        /// <summary>
        /// "t" plus ten hex digits of a new Guid, e.g. "t3f9a0c1b2d", so names built from it belong
        /// to one test and Propios can pick them out.
        /// </summary>
        private static string Prefijo()
        {
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Keeps the matching names in the order the list came in, which is what Ronda checks.
        /// </summary>
        private static List<string> Propios<T>(IEnumerable<T> lista, Func<T, string> nombre, string p)
        {
            return lista.Select(nombre).Where(n => n.StartsWith(p)).ToList();
        }

        /// <summary>
        /// Inserta dos filas y renombra la primera, que así queda detrás en la tabla pero delante en el orden que
        /// da el código (1 ascendente, -1 descendente, 0 ninguno); borra la segunda y comprueba que sale de la lista.
        /// </summary>
        private static void Ronda<T>(Func<string, T> crear, Action<T> insertar, Action<T, string> renombrar,
            Action<T> borrar, Func<IEnumerable<T>> obtener, Func<T, string> nombre, int orden)
        {
            // With p = "t3f9a0c1b2d", orden 1 or 0 makes nuevo "t3f9a0c1b2da", which sorts before
            // the second row's "…b", and orden -1 makes "…c", which sorts after it; so [nuevo,
            // p+"b"] is the expected list in each case.
            string p = Prefijo(), nuevo = p + (orden < 0 ? "c" : "a");
            // The first row starts as "…x", which sorts after "…b"; only a rename that Actualizar
            // really stored brings it to the front.
            T primera = crear(p + "x"), segunda = crear(p + "b");
            insertar(primera);
            insertar(segunda);
            renombrar(primera, nuevo);

            var lista = Propios(obtener(), nombre, p);
            // With orden 0 no order is expected, so the names are sorted here and only the
            // contents are checked.
            if (orden == 0) lista.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] { nuevo, p + "b" }, lista);

            // Once the second row is removed, only the renamed one may still be listed, which
            // checks that Borrar takes a row out of Obtener.
            borrar(segunda);
            Assert.Equal(new[] { nuevo }, Propios(obtener(), nombre, p));
        }

        [Fact]
        public void PaisBorrarExisteAnuladoYActivar()
        {
            string p = Prefijo();
            // The name p+"b" carries this test's prefix, but Ronda makes its own prefix, so this
            // country never enters Ronda's lists.
            var pais = new MmtPais { IdPais = p, NombrePais = p + "b", UsuarioIngresa = "ana" };
            pais.Insertar();
            Assert.False(pais.ExisteAnulado());

            Ronda(n => new MmtPais { IdPais = n, NombrePais = n }, x => x.Insertar(),
                (x, n) => { x.NombrePais = n; x.Actualizar(); }, x => x.Borrar("luis"), MmtPais.Obtener, x => x.NombrePais, 1);

            // Borrar annuls rather than hides for good: ExisteAnulado then finds the row, Obtener
            // leaves it out, and Activar brings it back with its name unchanged.
            pais.Borrar("luis");
            Assert.True(pais.ExisteAnulado());
            Assert.DoesNotContain(MmtPais.Obtener(), x => x.IdPais == p);

            pais.Activar();
            Assert.False(pais.ExisteAnulado());
            Assert.Equal(p + "b", MmtPais.Obtener().Single(x => x.IdPais == p).NombrePais);
        }

        [Fact]
        public void ProductoFillYObtenerLeenTipoCategoriaYPerfil()
        {
            string p = Prefijo();
            // Profile 3 must exist in the schema script's data, since Obtener is expected to
            // return its name "Ornamental".
            var categoria = new MmtCategoriaProducto { NombreCategoriaProducto = p + "cat", IdPerfilProducto = 3 };
            categoria.Insertar();
            var tipo = new MmtTipoProducto { NombreTipoProducto = p + "tipo", IdCategoriaProducto = categoria.IdCategoriaProducto };
            tipo.Insertar();
            var producto = new MmtProducto { NombreProducto = p + "prod", IdTipoProducto = tipo.IdTipoProducto };
            producto.Insertar();

            // Only the key is set, so Fill must load the name, the type and, through the type, the
            // category.
            var leido = new MmtProducto { IdProducto = producto.IdProducto };
            leido.Fill();
            Assert.Equal((p + "prod", tipo.IdTipoProducto, categoria.IdCategoriaProducto), (leido.NombreProducto, leido.IdTipoProducto, leido.IdCategoria));

            var fila = MmtProducto.Obtener().Single(x => x.IdProducto == producto.IdProducto);
            Assert.Equal((p + "prod", tipo.IdTipoProducto, p + "tipo"), (fila.NombreProducto, fila.IdTipoProducto, fila.NombreTipo));
            Assert.Equal((categoria.IdCategoriaProducto, p + "cat", 3, "Ornamental"),
                (fila.IdCategoria, fila.NombreCategoria, fila.IdPerfilProducto, fila.NombrePerfilProducto));
            Assert.Contains(MmtTipoProducto.Obtener(), x => x.IdTipoProducto == tipo.IdTipoProducto && x.NombreTipoProducto == p + "tipo");

            // On a match by name Existe also copies the found key into the object.
            var existe = new MmtTipoProducto { NombreTipoProducto = p + "tipo" };
            Assert.True(existe.Existe());
            Assert.Equal(tipo.IdTipoProducto, existe.IdTipoProducto);
            Assert.False(new MmtTipoProducto { NombreTipoProducto = p + "otro" }.Existe());
        }

        [Fact]
        public void CatalogosDeProductoActualizanOrdenanYAnulan()
        {
            // Categories of profile 6 are expected in descending name order; types of a new
            // category and products of a new type are expected ascending.
            Ronda(n => new MmtCategoriaProducto { NombreCategoriaProducto = n, IdPerfilProducto = 6 }, x => x.Insertar(),
                (x, n) => { x.NombreCategoriaProducto = n; x.Actualizar(); }, x => x.Borrar("luis"),
                () => MmtCategoriaProducto.Obtener(6), x => x.NombreCategoriaProducto, -1);

            var categoria = new MmtCategoriaProducto { NombreCategoriaProducto = Prefijo(), IdPerfilProducto = 1 };
            categoria.Insertar();
            Ronda(n => new MmtTipoProducto { NombreTipoProducto = n, IdCategoriaProducto = categoria.IdCategoriaProducto }, x => x.Insertar(),
                (x, n) => { x.NombreTipoProducto = n; x.Actualizar(); }, x => x.Borrar("luis"),
                () => MmtTipoProducto.Obtener(categoria.IdCategoriaProducto), x => x.NombreTipoProducto, 1);

            var tipo = new MmtTipoProducto { NombreTipoProducto = Prefijo(), IdCategoriaProducto = categoria.IdCategoriaProducto };
            tipo.Insertar();
            Ronda(n => new MmtProducto { NombreProducto = n, IdTipoProducto = tipo.IdTipoProducto }, x => x.Insertar(),
                (x, n) => { x.NombreProducto = n; x.Actualizar(); }, x => x.Borrar("luis"),
                () => MmtProducto.Obtener(tipo.IdTipoProducto), x => x.NombreProducto, 1);
        }

        [Fact]
        public void CatalogosConAnulacionActualizanOrdenanYAnulan()
        {
            // Borrar differs per catalog: some take the annulling user as an argument,
            // MmtCertificacion reads it from UsuarioAnulacion set first, and the rest take none.
            Ronda(n => new MmtActividadComercial { ActividadComercial = n }, x => x.Insertar(),
                (x, n) => { x.ActividadComercial = n; x.Actualizar(); }, x => x.Borrar("luis"),
                MmtActividadComercial.Obtener, x => x.ActividadComercial, 1);
            Ronda(n => new MmtCertificacion { NombreCertificacion = n }, x => x.Insertar(),
                (x, n) => { x.NombreCertificacion = n; x.Actualizar(); }, x => { x.UsuarioAnulacion = "luis"; x.Borrar(); },
                MmtCertificacion.Obtener, x => x.NombreCertificacion, -1);
            Ronda(n => new MmtFormaPago { FormaPago = n }, x => x.Insertar(),
                (x, n) => { x.FormaPago = n; x.Actualizar(); }, x => x.Borrar(), MmtFormaPago.Obtener, x => x.FormaPago, 0);
            Ronda(n => new MmtPlazoCredito { PlazoCredito = n }, x => x.Insertar(),
                (x, n) => { x.PlazoCredito = n; x.Actualizar(); }, x => x.Borrar(), MmtPlazoCredito.Obtener, x => x.PlazoCredito, 0);
            // MmtDisponibilidad rows get their key from the test, via _id, before Insertar.
            Ronda(n => new MmtDisponibilidad { NombreDisponibilidad = n }, x => { x.IdDisponibilidad = ++_id; x.Insertar(); },
                (x, n) => { x.NombreDisponibilidad = n; x.Actualizar(); }, x => x.Borrar(),
                MmtDisponibilidad.Obtener, x => x.NombreDisponibilidad, 0);
        }

        [Fact]
        public void CatalogosConBorradoActualizanOrdenanYBorran()
        {
            Ronda(n => new MmtDistribuidor { NombreDistribuidor = n }, x => x.Insertar(),
                (x, n) => { x.NombreDistribuidor = n; x.Actualizar(); }, x => x.Borrar(), MmtDistribuidor.Obtener, x => x.NombreDistribuidor, 1);
            Ronda(n => new MmtImportadores { Importador = n }, x => x.Insertar(),
                (x, n) => { x.Importador = n; x.Actualizar(); }, x => x.Borrar(), MmtImportadores.Obtener, x => x.Importador, 1);
            Ronda(n => new MmtMaterial { Material = n }, x => x.Insertar(),
                (x, n) => { x.Material = n; x.Actualizar(); }, x => x.Borrar(), MmtMaterial.Obtener, x => x.Material, 1);
            Ronda(n => new MmtProveedor { Proveedor = n }, x => x.Insertar(),
                (x, n) => { x.Proveedor = n; x.Actualizar(); }, x => x.Borrar(), MmtProveedor.Obtener, x => x.Proveedor, 1);
            Ronda(n => new MmtEmpresas { NombreEmpresa = n }, x => x.Insertar(),
                (x, n) => { x.NombreEmpresa = n; x.Actualizar(); }, x => x.Borrar(), MmtEmpresas.Obtener, x => x.NombreEmpresa, 1);
        }

        [Fact]
        public void LlaveGeneradaSigueALaMayorYActualizarRespetaLoEscritoUnaVez()
        {
            // The test expects two inserts in a row to get consecutive keys, the second being the
            // table's largest.
            var primera = new MmtFormaPago { FormaPago = Prefijo(), UsuarioIngresa = "ana" };
            primera.Insertar();
            var segunda = new MmtFormaPago { FormaPago = Prefijo(), UsuarioIngresa = "ana" };
            segunda.Insertar();
            Assert.Equal(MmtFormaPago.Obtener().Max(x => x.IdFormaPago), segunda.IdFormaPago);
            Assert.Equal(primera.IdFormaPago + 1, segunda.IdFormaPago);

            // A new object holding only the key and new values is updated: the name and
            // UsuarioModifica change, but UsuarioIngresa keeps "ana".
            new MmtFormaPago { IdFormaPago = primera.IdFormaPago, FormaPago = "nueva", UsuarioIngresa = "luis", UsuarioModifica = "luis" }.Actualizar();
            var fila = MmtFormaPago.Obtener().Single(x => x.IdFormaPago == primera.IdFormaPago);
            Assert.Equal(("nueva", "ana", "luis"), (fila.FormaPago, fila.UsuarioIngresa, fila.UsuarioModifica));

            var tipo = new MmtTipoProducto { NombreTipoProducto = Prefijo() };
            tipo.Insertar();
            var producto = new MmtProducto { NombreProducto = "viejo", IdTipoProducto = tipo.IdTipoProducto };
            producto.Insertar();
            // IdTipoProducto 0 in the update is not written either: after Fill the product keeps
            // its original type.
            new MmtProducto { IdProducto = producto.IdProducto, NombreProducto = "nuevo", IdTipoProducto = 0 }.Actualizar();
            producto.Fill();
            Assert.Equal(("nuevo", tipo.IdTipoProducto), (producto.NombreProducto, producto.IdTipoProducto));
        }

        [Fact]
        public void EmpresaFillLeeTodosSusCampos()
        {
            // Every field gets a non-default value, so a column Fill missed shows up as a
            // mismatch.
            var empresa = new MmtEmpresas { NombreEmpresa = Prefijo(), Direccion = "6a avenida", PaginaWeb = "http://e.test",
                Telefono = "2222", AnioFundacion = 1990, NumeroEmpleados = 40, SkypeEmpresa = "emp.skype", UsuarioIngresa = "ana" };
            empresa.Insertar();

            var leida = new MmtEmpresas { IdEmpresa = empresa.IdEmpresa };
            leida.Fill();

            Assert.Equal((empresa.NombreEmpresa, "6a avenida", "http://e.test", "2222", 1990, 40, "emp.skype"),
                (leida.NombreEmpresa, leida.Direccion, leida.PaginaWeb, leida.Telefono, leida.AnioFundacion, leida.NumeroEmpleados, leida.SkypeEmpresa));
        }

        [Fact]
        public void PerfilCompradorListaSoloLosVigentes()
        {
            int vigente = ++_id, anulado = ++_id;
            // Keys come from _id; the test expects the 'A' row listed and the 'B' row left out.
            _db.Sql("INSERT INTO mmt_perfil_comprador (pk_perfil_comprador, descripcion, estado_registro) VALUES ("
                + vigente + ", 'Mayorista', 'A'), (" + anulado + ", 'Minorista', 'B')");

            var lista = MmtPerfilComprador.Obtener().ToList();

            Assert.Equal("Mayorista", lista.Single(x => x.IdPerfilComprador == vigente).Descripcion);
            Assert.DoesNotContain(lista, x => x.IdPerfilComprador == anulado);
        }

        [Fact]
        public void ObtenerParametroDesdeUrlIgnoraMayusculasYDecodifica()
        {
            // Names are queried in another case, and %3d and %2f are the URL escapes of = and /.
            const string url = "id=7&Retorno=a%3db%2fc";

            Assert.Equal("7", MmtGlobal.ObtenerParametroDesdeUrl(url, "ID"));
            Assert.Equal("a=b/c", MmtGlobal.ObtenerParametroDesdeUrl(url, "retorno"));
            // A missing parameter, an empty query and null all give an empty string, not null.
            Assert.Equal("", MmtGlobal.ObtenerParametroDesdeUrl(url, "falta"));
            Assert.Equal("", MmtGlobal.ObtenerParametroDesdeUrl("", "id"));
            Assert.Equal("", MmtGlobal.ObtenerParametroDesdeUrl(null, "id"));
        }

        [Fact]
        public void GetQueryDevuelveFilasYExeccuteQueryLasCambia()
        {
            var material = new MmtMaterial { Material = Prefijo() };
            material.Insertar();
            // The filter uses the generated key, so the raw statements touch only this test's
            // material.
            string donde = " where pk_material = " + material.IdMaterial;

            MmtGlobal.ExeccuteQuery("update mmt_material set nombre = 'cambiado'" + donde);
            var tabla = MmtGlobal.GetQuery("select pk_material, nombre from mmt_material" + donde);

            Assert.Equal(1, tabla.Rows.Count);
            Assert.Equal("cambiado", tabla.Rows[0]["nombre"]);
            Assert.Equal("cambiado", MmtMaterial.Obtener().Single(x => x.IdMaterial == material.IdMaterial).Material);

            MmtGlobal.ExeccuteQuery("delete from mmt_material" + donde);
            Assert.Equal(0, MmtGlobal.GetQuery("select pk_material from mmt_material" + donde).Rows.Count);
        }

        [Fact]
        public void ExportadorListaTodosLosVigentesAlAdministradorYLosSuyosAlUsuario()
        {
            // One exporter per case: propio linked to the user, ajeno linked to another user,
            // sinVinculo whose link is in state 'B', and anulado in state 'B' though its link is
            // 'A'.
            int propio = ++_id, ajeno = ++_id, sinVinculo = ++_id, anulado = ++_id;
            // The user name holds a quote, doubled in u for the SQL literal, so the last check
            // also needs Obtener to find rows for such a name.
            string usuario = "o'" + Prefijo(), u = usuario.Replace("'", "''");
            _db.Sql("INSERT INTO vuce10.vco01_exportador (exportador, nombre, direccion, telefono, nit, estado_registro) VALUES ("
                + propio + ", 'Propio', 'Zona 1', '5555', '123-4', 'A'), (" + ajeno + ", 'Ajeno', 'Zona 2', '6666', '567-8', 'A'), ("
                + sinVinculo + ", 'Desvinculado', '', '', '', 'A'), (" + anulado + ", 'Anulado', '', '', '', 'B')");
            _db.Sql("INSERT INTO vuce10.exp01_usuario_exportador (usuario, exportador, estado_registro) VALUES ('" + u + "', "
                + propio + ", 'A'), ('" + u + "', " + sinVinculo + ", 'B'), ('" + u + "', " + anulado + ", 'A'), ('otro', " + ajeno + ", 'A')");
            var mios = new[] { propio, ajeno, sinVinculo, anulado };

            // With true every exporter in state 'A' is expected whatever its links, so only
            // anulado is missing; filtering by mios and sorting by key ignores other tests' rows.
            var admin = Exportador.Obtener("admin", true).Where(x => mios.Contains(x.IdExportador)).Select(x => x.IdExportador).OrderBy(x => x);
            Assert.Equal(new[] { propio, ajeno, sinVinculo }, admin);

            // Only propio is expected: ajeno belongs to another user, and sinVinculo's link and
            // anulado itself are in state 'B'.
            var suyos = Exportador.Obtener(usuario, false).ToList();
            var uno = Assert.Single(suyos);
            Assert.Equal((propio, "Propio", "Zona 1", "5555", "123-4"), (uno.IdExportador, uno.Nombre, uno.Direccion, uno.Telefono, uno.Nit));
        }
    }
}
