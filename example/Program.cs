// Connecting.Core's short example: what the web front end does with the library. A comprador and a socio
// register, both take an interest in the same manufactured product, both are approved, and the matches are
// printed both ways with their certificate counts. Run it as the README says (./withdb.sh dotnet run --project example).
using System;
using System.Text;
using Connecting.Core;

class Program
{
    static void Main()
    {
        string cadena = Environment.GetEnvironmentVariable("CONNECTING_TEST_PG");
        DBInit.InitDataBase(Convert.ToBase64String(Encoding.UTF8.GetBytes(cadena)), "Oracle");

        // What the administrator keeps: memberships that pair, the socio's CRM record, a country, a product, a certificate.
        MmtGlobal.ExeccuteQuery("insert into mmt_membresia values (1, 'Oro socio'), (2, 'Oro comprador')");
        MmtGlobal.ExeccuteQuery("insert into mmt_membresia_match values (1, 2)");
        MmtGlobal.ExeccuteQuery("insert into mmt_socio_crm (nit, nombre_comercial) values ('900123456', 'Textiles Andinos')");
        new MmtPais { IdPais = "US", NombrePais = "Estados Unidos", UsuarioIngresa = "admin" }.Insertar();
        var categoria = new MmtCategoriaProducto { NombreCategoriaProducto = "Textiles", IdPerfilProducto = (int)FormularioProducto.Manufactura, UsuarioIngresa = "admin" };
        categoria.Insertar();
        var tipo = new MmtTipoProducto { NombreTipoProducto = "Prendas", IdCategoriaProducto = categoria.IdCategoriaProducto, UsuarioIngresa = "admin" };
        tipo.Insertar();
        var producto = new MmtProducto { NombreProducto = "Camisas de algodón", IdTipoProducto = tipo.IdTipoProducto, UsuarioIngresa = "admin" };
        producto.Insertar();
        var certificacion = new MmtCertificacion { NombreCertificacion = "ISO 9001", UsuarioIngresa = "admin" };
        certificacion.Insertar();

        // Registration, each with its user and role in one transaction.
        var comprador = new MmtComprador { NombreComercial = "Global Apparel Inc.", IdPais = "US", UsuarioIngresa = "buyer" };
        comprador.Crear(new SegUsuario("buyer") { NombreUsuario = "Buyer", IdRol = (int)TipoPerfil.Comprador },
            new SegRolUsuario { IdRol = (int)TipoPerfil.Comprador, IdUsuario = "buyer" });
        var socio = new MmtSocio { Nit = "900123456", UsuarioIngresa = "900123456" };
        socio.Crear(new SegUsuario("900123456") { NombreUsuario = "Textiles Andinos", IdRol = (int)TipoPerfil.Socio },
            new SegRolUsuario { IdRol = (int)TipoPerfil.Socio, IdUsuario = "900123456" });

        // Both take an interest in the product; the comprador asks for the certificate and the socio holds it.
        new Manufactura { IdPerfil = comprador.IdComprador, IdProducto = producto.IdProducto, Cantidad = "5000" }.Insertar();
        new Manufactura { IdPerfil = socio.IdSocio, IdProducto = producto.IdProducto, Cantidad = "8000" }.Insertar();
        new MmtCompradorCertificacion { IdComprador = comprador.IdComprador, IdCertificacion = certificacion.IdCertificacion, UsuarioIngresa = "buyer" }.Insertar();
        new MmtSocioCertificacion { IdSocio = socio.IdSocio, IdCertificacion = certificacion.IdCertificacion, UsuarioIngresa = "900123456" }.Insertar();

        // The administrator approves both with memberships that pair.
        comprador.Aprobado("2");
        socio.Aprobado("1", "admin");

        foreach (Match m in MatchManufactura.GetMatchCompradores(comprador.IdComprador, false))
            Imprimir("Socios for comprador " + comprador.NombreComercial, m);
        foreach (Match m in MatchManufactura.GetMatchSocios(socio.IdSocio, false))
            Imprimir("Compradores for socio " + socio.Nit, m);
    }

    static void Imprimir(string titulo, Match m)
    {
        Console.WriteLine("{0}: {1}, product {2}, certificates {3} of {4} (complies: {5})", titulo, m.Empresa,
            m.NombreProducto, m.CantidadCertCoincidentes, m.CantidadCertificaciones, m.CumpleConCertificaciones);
    }
}
