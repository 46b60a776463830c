using System.Collections.Generic;
using System.Text;
using SIE.DataAccess;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq;

namespace Connecting.Core
{
    /// <summary>
    /// Representa los datos de la configuración general de la aplicación
    /// </summary>
    [Table(Name = "MMT_CONFIGURACION")]
    public class ConfiguracionApp
    {
        /// <summary>
        /// Informacion del usuario
        /// </summary>
        public SegUsuario Usuario { get; set; }
        /// <summary>
        /// Obtiene el numero de días que dura una contraseña de un usuario en la aplicación
        /// </summary>
        [Column(Name = "DIAS_VENCIMIENTO_CLAVE", IsPrimaryKey = false, IsDbGenerated = false, DbType = "int")]
        public int DiasVencimientoClave { get; set; }
        /// <summary>
        /// Obtiene la ruta de los documentos que se adjuntan a la aplicación
        /// </summary>
        [Column(Name = "PATH_DOCUMENTOS_ADJUNTOS", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string PathDocumentosAdjuntos { get; set; }
        /// <summary>
        /// Obtiene la cuenta del servidor para enviar el correo
        /// </summary>
        [Column(Name = "SMTP_SERVER", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string MailServer { get; set; }
        /// <summary>
        /// Obtiene la cuenta de correo que se usa para enviar 
        /// correos a usuarios, exportdores y administrador
        /// </summary>
        [Column(Name = "MAIL_FROM", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string MailUser { get; set; }
        /// <summary>
        /// Obtiene la clave de la cuenta de correo
        /// </summary>
        [Column(Name = "MAIL_FROM_PASSWORD", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string MailPassword { get; set; }
        /// <summary>
        /// Obtiene la ruta del encabezado del correo
        /// </summary>
        [Column(Name = "PATH_ENCABEZADO_CORREO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string PathEncabezadoCorreo { get; set; }
        /// <summary>
        /// Obtiene la ruta del pie del correo
        /// </summary>
        [Column(Name = "PATH_PIE_CORREO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string PathPieCorreo { get; set; }
        /// <summary>
        /// Obtiene la URL de la aplicación
        /// </summary>
        [Column(Name = "URL_APLICACION", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string UrlAplicacion { get; set; }
        /// <summary>
        /// Obtiene el atributo que indica si se hacen match solo por el mismo país
        /// </summary>
        [Column(Name = "MATCH_POR_PAIS", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
        public string MatchPorPais { get; set; }
        /// <summary>
        /// Obtiene los formularios del perfil del producto
        /// </summary>
        public List<PerfilProducto> Formularios { get; set; }
        /// <summary>
        /// Inicializa los atributos
        /// </summary>
        private void Inicializar()
        {
            DiasVencimientoClave = 0;
            PathDocumentosAdjuntos = string.Empty;
            MailServer = string.Empty;
            MailUser = string.Empty;
            MailPassword = string.Empty;
            PathEncabezadoCorreo = string.Empty;
            PathPieCorreo = string.Empty;
            UrlAplicacion = string.Empty;
            MatchPorPais = "N";
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public ConfiguracionApp()
        {
            Inicializar();
            Fill();
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="pUsuario">Usuario que consulta los datos de configuración</param>
        public ConfiguracionApp(SegUsuario pUsuario)
        {
            Inicializar();
            Fill();
            Usuario = pUsuario;
            Formularios = PerfilProducto.Obtener();
        }
        /// <summary>
        /// Carga los datos de la configuración de la aplicación
        /// </summary>
        public void Fill()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" SELECT DIAS_VENCIMIENTO_CLAVE");
            sb.Append(" ,Path_documentos_adjuntos");
            sb.Append(" ,SMTP_SERVER");
            sb.Append(" ,MAIL_FROM");
            sb.Append(" ,MAIL_FROM_PASSWORD");
            sb.Append(" ,PATH_ENCABEZADO_CORREO");
            sb.Append(" ,PATH_PIE_CORREO");
            sb.Append(" ,URL_APLICACION");
            sb.Append(" ,MATCH_POR_PAIS");
            sb.Append(" FROM MMT_CONFIGURACION");

            using (IDataReader lector = DBCommand.SqlCommand(sb.ToString()).ExecuteReader())
            {
                if (lector.Read())
                {
                    DiasVencimientoClave = int.Parse(lector.GetValue(0).ToString());
                    PathDocumentosAdjuntos = lector.GetValue(1).ToString();

                    MailServer = lector.GetValue(2).ToString();
                    MailUser = lector.GetValue(3).ToString();
                    MailPassword = lector.GetValue(4).ToString();

                    PathEncabezadoCorreo = lector.GetValue(5).ToString();
                    PathPieCorreo = lector.GetValue(6).ToString();
                    UrlAplicacion = lector.GetValue(7).ToString();
                    MatchPorPais = lector.GetValue(8).ToString();
                }
            }
        }
        /// <summary>
        /// Consulta el numero de dias que son validos para las claves de acceso
        /// </summary>
        /// <returns>Numero de dias que son validos para las claves de acceso</returns>
        public static int ObtenerDiasExpiracionClave()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" Select dias_vencimiento_clave ");
            sb.Append(" From mmt_configuracion");

            object dias = DBCommand.SqlCommand(sb.ToString()).ExecuteScalar();

            if (dias == null)
            {
                return 0;
            }

            return int.Parse(dias.ToString());
        }
        /// <summary>
        /// Obtiene el listado de correos del administrador
        /// </summary>
        /// <returns>Lista de correos del administrador</returns>
        public static string ObtenerCorreoAdmin()
        {
            StringBuilder listaCorreos = new StringBuilder();
            StringBuilder sb = new StringBuilder();

            sb.Append(" Select u.correo_usuario ");
            sb.Append(" From seg_usuario u, seg_rol_usuario ru");
            sb.Append(" Where u.pk_usuario = ru.pk_fk_usuario");
            sb.Append(" And ru.pk_fk_rol = 1");

            using (IDataReader lector = DBCommand.SqlCommand(sb.ToString()).ExecuteReader())
            {
                while (lector.Read())
                {
                    if (string.IsNullOrEmpty(listaCorreos.ToString()))
                    {
                        listaCorreos.Append(lector.GetValue(0).ToString());
                    }
                    else
                    {
                        listaCorreos.Append("," + lector.GetValue(0).ToString());
                    }
                }
            }

            return listaCorreos.ToString();
        }
        /// <summary>
        /// Obtiene el nombre de un formulario
        /// </summary>
        /// <param name="pId">Id del formulario</param>
        /// <param name="pLenguaje">Lenguaje del nombre</param>
        /// <returns>Nombre del formulario solicitado</returns>
        public string ObtenerNombreFormulario(int pId, Lenguaje pLenguaje)
        {
            PerfilProducto perfil = Formularios.FirstOrDefault(x=> x.IdPerfilProducto == pId);

            if (perfil != null)
            {
                if (pLenguaje == Lenguaje.Espaniol)
                {
                    return perfil.NombrePerfilProducto;
                }
                else
                {
                    return perfil.NombrePerfilProductoEng;
                }
            }

            return string.Empty;
        }
    }
} // fin del namespace Connecting.Core
