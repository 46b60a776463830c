using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core
{
    /// <summary>
    /// Inicializa los componentes de acceso a base de datos
    /// </summary>
    public static class DBInit
    {
        /// <summary>
        /// Inicia los proveedores de datos, antes de consumir los datos
        /// </summary>
        /// <param name="dataProvider">Proveedor de datos</param>
        /// <param name="connectionString">Cadena de conexión</param>
        public static void InitDataBase(string connectionString, string dataProvider)
        {
            DBConnection.SetDefaultConnectionString(new ConnectionStringOracle("ConexionApp", Encript.Desencriptar(connectionString)));
        }
    }
}
