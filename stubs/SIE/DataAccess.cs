// Stand-in for the maker's SIE.DataAccess (not shipped with the project): connection, transaction and
// commands over Npgsql, with the project's Oracle SQL rewritten for PostgreSQL by OracleSql.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Npgsql;
using NpgsqlTypes;

namespace SIE.DataAccess
{
    public class ConnectionStringOracle
    {
        public string Cadena { get; private set; }

        public ConnectionStringOracle(string nombre, string cadena)
        {
            Cadena = cadena;
        }
    }

    public static class DBConnection
    {
        private static ConnectionStringOracle _default;
        private static NpgsqlConnection _global;

        public static DbTransaction GlobalTransaccion { get; private set; }

        public static void SetDefaultConnectionString(ConnectionStringOracle cadena)
        {
            _default = cadena;
        }

        public static void OpenGlobalConnection()
        {
            _global = Nueva();
        }

        public static void IniciarTransaccion()
        {
            GlobalTransaccion = _global.BeginTransaction();
        }

        public static void CloseGlobalConnection()
        {
            if (_global == null) return;
            _global.Dispose();
            _global = null;
            GlobalTransaccion = null;
        }

        internal static NpgsqlConnection Global { get { return _global; } }

        internal static NpgsqlConnection Nueva()
        {
            if (_default == null) throw new InvalidOperationException("DBInit.InitDataBase has not been called");
            var conexion = new NpgsqlConnection(_default.Cadena);
            conexion.Open();
            return conexion;
        }
    }

    public class DBCommand
    {
        private readonly NpgsqlCommand _comando;

        private DBCommand(string sql)
        {
            _comando = new NpgsqlCommand(OracleSql.ToPostgres(sql));
        }

        public static DBCommand SqlCommand(string sql)
        {
            return new DBCommand(sql);
        }

        /// <summary>Binds the value untyped (as text), so PostgreSQL converts it as Oracle would; bytes go as bytea.</summary>
        public DBCommand AddParameter(string nombre, DbType tipo, object valor)
        {
            var parametro = new NpgsqlParameter(nombre.TrimStart(':', '@'), NpgsqlDbType.Unknown);
            if (valor == null || valor is DBNull) parametro.Value = DBNull.Value;
            else if (valor is byte[]) { parametro.NpgsqlDbType = NpgsqlDbType.Bytea; parametro.Value = valor; }
            else if (valor is DateTime) parametro.Value = ((DateTime)valor).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            else parametro.Value = Convert.ToString(valor, CultureInfo.InvariantCulture);
            _comando.Parameters.Add(parametro);
            return this;
        }

        private T Ejecutar<T>(Func<NpgsqlCommand, T> accion)
        {
            NpgsqlConnection propia = DBConnection.Global == null ? DBConnection.Nueva() : null;
            try
            {
                _comando.Connection = propia ?? DBConnection.Global;
                if (propia == null) _comando.Transaction = (NpgsqlTransaction)DBConnection.GlobalTransaccion;
                return accion(_comando);
            }
            finally
            {
                if (propia != null) propia.Dispose();
            }
        }

        public int ExecuteNonQuery()
        {
            return Ejecutar(c => c.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            return Ejecutar(c => c.ExecuteScalar());
        }

        /// <summary>The rows are read at once, so the connection is free again when this returns.</summary>
        public IDataReader ExecuteReader()
        {
            return AsDataTable().CreateDataReader();
        }

        public DataTable AsDataTable()
        {
            return Ejecutar(c =>
            {
                var tabla = new DataTable();
                using (var lector = c.ExecuteReader())
                {
                    for (int i = 0; i < lector.FieldCount; i++)
                    {
                        string nombre = lector.GetName(i);
                        while (tabla.Columns.Contains(nombre)) nombre += "_";
                        tabla.Columns.Add(nombre, lector.GetFieldType(i));
                    }
                    var valores = new object[lector.FieldCount];
                    while (lector.Read())
                    {
                        lector.GetValues(valores);
                        tabla.Rows.Add(valores);
                    }
                }
                return tabla;
            });
        }
    }
}
