using System.Collections.Generic;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;
using System.Linq;
using System.Data;

namespace Connecting.Core
{
    /// <summary>
    /// Representa los datos de un exportador
    /// </summary>
    public class Exportador
    {
        /// <summary>
        /// Obtiene el id del exportador en la BD
        /// </summary>
        [Column(Name = "EXPORTADOR", IsPrimaryKey = true, IsDbGenerated = false, DbType = "int")]
        public int IdExportador { get; set; }
        /// <summary>
        /// Obtiene el nombre del exportador
        /// </summary>
        [Column(Name = "NOMBRE", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Nombre { get; set; }
        /// <summary>
        /// Obtiene la direccion del exportador
        /// </summary>
        [Column(Name = "DIRECCION", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Direccion { get; set; }
        /// <summary>
        /// Obtiene el numero de telefono del exportador
        /// </summary>
        [Column(Name = "TELEFONO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Telefono { get; set; }
        /// <summary>
        /// Obtiene el NIT del exportador
        /// </summary>
        [Column(Name = "NIT", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string Nit { get; set; }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public Exportador() 
        {
            IdExportador = 0;
            Nombre = string.Empty;
            Direccion = string.Empty;
            Telefono = string.Empty;
            Nit = string.Empty;
        }
        /// <summary>
        /// Obtiene el listado de exportadores
        /// </summary>
        /// <param name="pUsuario">Usuario</param>
        /// <param name="pEsAdmin">Indica si el usuario es administrador del sistema</param>
        /// <returns>Listado de exportadores</returns>
        public static IEnumerable<Exportador> Obtener(string pUsuario, bool pEsAdmin) 
        {
            StringBuilder sb = new StringBuilder();

            if (pEsAdmin)
            {
                sb.Append(" select exportador, nombre, direccion, telefono, nit");
                sb.Append(" from vuce10.vco01_exportador ex");
                sb.Append(" where ex.estado_registro = 'A'");
            }
            else
            {
                sb.Append(" select ex.exportador, nombre, direccion, telefono, nit");
                sb.Append(" from vuce10.exp01_usuario_exportador ue, vuce10.vco01_exportador ex");
                sb.Append(" where ue.usuario = '" + pUsuario.Replace("'", "''") + "'");
                sb.Append(" And ue.estado_registro = 'A'");
                sb.Append(" And ue.exportador = ex.exportador");
                sb.Append(" And ex.estado_registro = 'A';");
            }

            var result = SQLBuild.Get<Exportador>(new Exportador(), sb.ToString());
            return result;
        }
    }
}
