/*
 * Stores contacts linked to a profile in MMT_CONTACTO and keeps each contact's card image as a
 * file under a base folder given at construction. The table holds only the relative PathTarjeta.
 * The Tarjeta property reads the file lazily from PathBase plus that path and caches the bytes;
 * GuardarImagen writes them and BorrarImagen deletes the file. ObtenerPathTarjeta derives the
 * relative path from IdContacto, so a new contact needs its id from ObtenerId before the path is
 * set and the image saved. Obtener lists a profile's active contacts, each carrying the same base
 * folder so its image can be loaded on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.DataAccess;
using System.Data;
using System.IO;

namespace Connecting.Core
{
    [Table(Name = "MMT_CONTACTO")]
    public class MmtContacto
    {
        /// <summary>
        /// Cache behind Tarjeta. It stays null until bytes are assigned or a read from disk
        /// succeeds.
        /// </summary>
        private byte[] _tarjeta;

        #region COLUMS MAPPING

        [Column(IsPrimaryKey = true, Name = "PK_CONTACTO", IsDbGenerated = false, DbType = "int")]
        public int IdContacto { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public string Nombre { get; set; }

        [Column(IsPrimaryKey = false, Name = "PUESTO", IsDbGenerated = false, DbType = "string")]
        public string Puesto { get; set; }

        [Column(IsPrimaryKey = false, Name = "CORREO", IsDbGenerated = false, DbType = "string")]
        public string Correo { get; set; }

        [Column(IsPrimaryKey = false, Name = "TELEFONO", IsDbGenerated = false, DbType = "string")]
        public string Telefono { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_SKYPE", IsDbGenerated = false, DbType = "string")]
        public string UsuarioSkype { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string",UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "PATH_TARJETA", IsDbGenerated = false, DbType = "string")]
        public string PathTarjeta { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_TIPO_CONTACTO", IsDbGenerated = false, DbType = "string")]
        public string IdTipoContacto { get; set; }

        [Column(IsPrimaryKey = false, Name = "ID_PERFIL", IsDbGenerated = false, DbType = "int")]
        public int IdPerfil { get; set; }

        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// Only the constructor sets this. It is joined to PathTarjeta by plain concatenation, so
        /// the path's leading separator follows it. For example, PathBase D:\Datos and PathTarjeta
        /// /Store/Contactos/Tarjeta12.cto give D:\Datos\Store\Contactos\Tarjeta12.cto.
        /// </summary>
        string PathBase { get; set; }
        /// <summary>
        /// Imagen de la tarjeta
        /// </summary>
        public byte[] Tarjeta
        {
            get
            {
                // The file is read only when the cache is empty and the path is non-empty, with
                // forward slashes turned into backslashes. If the file is absent the cache stays
                // null, so later reads check the disk again. Once loaded, the bytes are kept even
                // if PathTarjeta changes afterwards.
                if (_tarjeta == null && !string.IsNullOrEmpty(PathTarjeta))
                {
                    if (File.Exists(PathBase + PathTarjeta.Replace("/", "\\")))
                    {
                        _tarjeta = File.ReadAllBytes(PathBase + PathTarjeta.Replace("/", "\\"));                        
                    }
                }
                return _tarjeta;
            }
            set { _tarjeta = value; }
        }

        #endregion

        #region PRIVATE METHODS

        void Inicializa()
        {
            IdContacto = 0;
            Nombre = string.Empty;
            Puesto = string.Empty;
            Correo = string.Empty;
            Telefono = string.Empty;
            UsuarioSkype = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            PathTarjeta = string.Empty;
            // This assignment goes through the setter only, so no disk read happens here.
            Tarjeta = null;
            IdTipoContacto = "S";
            IdPerfil = 0;
        }

        #endregion

        #region CONSTRUCTORS

        public MmtContacto(string pathBase)
        {
            Inicializa();
            PathBase = pathBase;
        }

        #endregion

        #region MAP METHODS

        public string ObtenerPathTarjeta()
        {
            // Reading Tarjeta may load the file, so an existing contact whose image file is
            // present also gets a path. The path depends only on IdContacto: id 12 gives
            // /Store/Contactos/Tarjeta12.cto, so IdContacto must hold its final value first.
            if (Tarjeta == null)
            {
                return String.Empty;
            }
            return string.Format("/Store/Contactos/Tarjeta{0}.cto", IdContacto);
        }

        public void Insertar()
        {
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this);
        }
        public void Actualizar()
        {
            SIE.Tools.SQLBuild.ExecuteUpdateStatement(this);
        }
        public void Borrar()
        {
            SIE.Tools.SQLBuild.ExecuteDeleteStatement(this);
        }
        /// <summary>
        /// Obtiene un nuevo id.
        /// </summary>
        /// <returns></returns>
        public static int ObtenerId()
        {
            StringBuilder strCmd = new StringBuilder();
            // Each call advances the Oracle sequence SEC_CONTACTO, so a value that is fetched but
            // never used leaves a gap in the ids.
            strCmd.Append(" Select SEC_CONTACTO.nextval");
            strCmd.Append(" From Dual");
            return Int32.Parse(DBCommand.SqlCommand(strCmd.ToString()).ExecuteScalar().ToString());
        }
        /// <summary>
        /// Obtiene la lista de contactos de acuerdo al id de Socio
        /// </summary>
        /// <param name="pIdSocio"></param>
        /// <param name="pBasePath"></param>
        /// <returns></returns>
        public static IEnumerable<MmtContacto> Obtener(int pIdSocio, string pBasePath)
        {
            List<MmtContacto> lstResultado = new List<MmtContacto>();
            StringBuilder strCmd = new StringBuilder();

            strCmd.Append(" Select pk_contacto");
            strCmd.Append(" ,nombre");
            strCmd.Append(" ,puesto");
            strCmd.Append(" ,correo");
            strCmd.Append(" ,telefono");
            strCmd.Append(" ,usuario_skype");
            strCmd.Append(" ,path_tarjeta");
            strCmd.Append(" ,fk_tipo_contacto");
            strCmd.Append(" From mmt_contacto");
            // Contacts are selected by id_perfil, the value stored in IdPerfil, keeping only those
            // with estado_registro 'A', sorted by name. Image bytes are not read here.
            strCmd.Append(" Where id_perfil = " + pIdSocio);
            strCmd.Append(" And estado_registro = 'A'");
            strCmd.Append(" Order by nombre");
            using (IDataReader reader = DBCommand.SqlCommand(strCmd.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtContacto contacto = new MmtContacto(pBasePath);

                    contacto.IdContacto = Int32.Parse(reader.GetValue(0).ToString());
                    contacto.Nombre = reader.GetValue(1).ToString();
                    contacto.Puesto= reader.GetValue(2).ToString();
                    contacto.Correo = reader.GetValue(3).ToString();
                    contacto.Telefono = reader.GetValue(4).ToString();
                    contacto.UsuarioSkype = reader.GetValue(5).ToString();
                    contacto.PathTarjeta = reader.GetValue(6).ToString();
                    contacto.IdTipoContacto = reader.GetValue(7).ToString();
                    // IdPerfil is taken from the argument rather than the row, since the filter
                    // makes them equal. The audit fields keep their Inicializa defaults.
                    contacto.IdPerfil =  pIdSocio;
                
                    lstResultado.Add(contacto);
                }
            }

            return lstResultado;
        }

        public void GuardarImagen()
        {
            // PathTarjeta must be set first, normally from ObtenerPathTarjeta, and Tarjeta must
            // hold the bytes to write. The folder is created when missing, and any existing file
            // is deleted before the write; File.Delete does not fail when no file exists.
            string path = PathBase+PathTarjeta.Replace( "/","\\");
            if (!String.IsNullOrEmpty(path))
            {
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                File.Delete(path);
                File.WriteAllBytes(path,Tarjeta);
            }
        }
        public void BorrarImagen()
        {
            string path = PathBase + PathTarjeta.Replace("/", "\\");
            // Reading Tarjeta may load the file first, so the file is deleted when bytes are
            // cached or the file exists. PathTarjeta and the cached bytes are left unchanged.
            if (Tarjeta != null)
            {
                File.Delete(path);
            }
        }

        #endregion
    }
}
