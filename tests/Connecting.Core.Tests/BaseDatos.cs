/*
 * Builds one PostgreSQL database per run of the "db" test collection: a random name on the server
 * given by CONNECTING_TEST_PG, filled from db/connecting.sql and handed to the library through
 * DBInit as a Base64 string, then dropped in Dispose. Parallel test runs are turned off for the
 * assembly, so tests sharing this database run one at a time.
 */
using System;
using System.IO;
using System.Text;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Connecting.Core.Tests
{
    /// <summary>
    /// A fresh database from db/connecting.sql on the server of CONNECTING_TEST_PG, given to the library once.
    /// </summary>
    public class BaseDatos : IDisposable
    {
        private readonly NpgsqlConnectionStringBuilder _servidor;
        public string Cadena { get; private set; }

        public BaseDatos()
        {
            _servidor = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("CONNECTING_TEST_PG")
                ?? throw new InvalidOperationException("CONNECTING_TEST_PG is not set: run the tests through ./withdb.sh"));
            // The Guid in "N" form is only hex digits, so the name needs no quoting in CREATE
            // DATABASE.
            string nombre = "connecting_" + Guid.NewGuid().ToString("N");
            Sql(_servidor.ConnectionString, "CREATE DATABASE " + nombre);
            Cadena = new NpgsqlConnectionStringBuilder(_servidor.ConnectionString) { Database = nombre }.ConnectionString;
            Sql(Cadena, File.ReadAllText(Path.Combine(Raiz(), "db", "connecting.sql")));
            DBInit.InitDataBase(Convert.ToBase64String(Encoding.UTF8.GetBytes(Cadena)), "Oracle");
        }

        /// <summary>Plain SQL for rows of tables that the project has no class for.</summary>
        public void Sql(string sql)
        {
            Sql(Cadena, sql);
        }

        private static void Sql(string cadena, string sql)
        {
            using (var conexion = new NpgsqlConnection(cadena))
            {
                conexion.Open();
                using (var comando = new NpgsqlCommand(sql, conexion)) comando.ExecuteNonQuery();
            }
        }

        private static string Raiz()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "db", "connecting.sql"))) dir = dir.Parent;
            return dir.FullName;
        }

        public void Dispose()
        {
            // PostgreSQL refuses to drop a database that pooled connections still hold open, so
            // the pools are cleared first.
            NpgsqlConnection.ClearAllPools();
            Sql(_servidor.ConnectionString, "DROP DATABASE IF EXISTS " + new NpgsqlConnectionStringBuilder(Cadena).Database);
        }
    }

    [CollectionDefinition("db")]
    public class ColeccionBaseDatos : ICollectionFixture<BaseDatos> { }
}
