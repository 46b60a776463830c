/*
 * Holds one certification of a socio: a row of MMT_SOCIO_CERTIFICACION plus an optional image file
 * on disk under PathBase. The image bytes are cached in a private field. The ImagenCertificacion
 * getter fills that field lazily, and GuardarImagen writes it back after ObtenerPathImagen picks
 * the path. Insertar inserts the row, writes the file, then saves the path in a second UPDATE.
 * Actualizar writes the file first, so a single UPDATE saves the path. Obtener gives each loaded
 * object PathBase so that later image reads can find their files.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core
{
    [Table(Name = "MMT_SOCIO_CERTIFICACION")]
    public class MmtSocioCertificacion
    {
        // -------------------------------------------
        // ATRIBUTOS DE MAPEO CON TABLA: MMT_SOCIO_CERTIFICACION
        // -------------------------------------------
        private Byte[] _imagenCertificacion;

        /// <summary>
        /// Used as the WHERE key of both hand-built UPDATEs and inside the default image file name,
        /// so it must hold the row's real id before an update runs or a default image path is
        /// built.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_SOCIO_CERTIFICACION", IsDbGenerated = false, DbType = "int")]
        public int IdSocioCertificacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_CERTIFICACION", IsDbGenerated = false, DbType = "int")]
        public int IdCertificacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "PRODUCTO_CERTIFICADO", IsDbGenerated = false, DbType = "string")]
        public string ProductoCertificado { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        // -------------------------------------------
        // ATRIBUTOS DE MAPEO DE OTRAS TABLAS
        // -------------------------------------------
        [Column(IsPrimaryKey = false, Name = "NOMBRE_CERTIFICACION", IsDbGenerated = false, DbType = "string", IsDiscriminator = true)]
        public string NombreCertificacion { get; set; }

        /// <summary>
        /// Stored with forward slashes. Every disk access swaps them for backslashes and prefixes
        /// PathBase, so PathBase "C:\Data" with "/Store/x.crt" gives "C:\Data\Store\x.crt".
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "PATH_IMAGEN", IsDbGenerated = false, DbType = "string")]
        public string PathImagen { get; set; }

        // -------------------------------------------
        // PROPIEDADES EXTERNAS
        // -------------------------------------------
        public String PathBase { get; set; }

        public String CodigoSap { get; set; }

        /// <summary>
        /// The getter reads the file only while the cached bytes are null, PathImagen is non-empty
        /// and the file exists; otherwise it returns the cache as is, which may be null. The setter
        /// only replaces the cache and touches no file until GuardarImagen runs.
        /// </summary>
        public Byte[] ImagenCertificacion
        {
            get
            {
                if (_imagenCertificacion == null && !string.IsNullOrEmpty(PathImagen) && File.Exists(PathBase + PathImagen.Replace("/", "\\")))
                {
                    _imagenCertificacion = File.ReadAllBytes(PathBase + PathImagen.Replace("/", "\\"));
                }
                return _imagenCertificacion;
            }
            set { _imagenCertificacion = value; }
        }

		/// <summary>
		/// An existing PathImagen is kept, so a replaced image overwrites the same file. Only an
		/// empty one gets a default; for example, CodigoSap "A100" and IdSocioCertificacion 7 give
		/// "/Store/Socios/A100/Certificaion7.crt".
		/// </summary>
		public String ObtenerPathImagen()
		{
			if (String.IsNullOrEmpty(PathImagen))
			{
				return string.Format("/Store/Socios/{0}/Certificaion{1}.crt", CodigoSap, IdSocioCertificacion);
			}
			else
			{
				return PathImagen;
			}
		}

        private void Inicializa()
        {
            IdSocioCertificacion = 0;
            IdSocio = 0;
            ProductoCertificado = String.Empty;
            UsuarioIngresa = String.Empty;
            UsuarioModifica = String.Empty;
            FechaModifica = DateTime.MinValue;
            ImagenCertificacion = null;
            PathImagen = String.Empty;
            PathBase = String.Empty;
            CodigoSap = String.Empty;
        }

        public MmtSocioCertificacion()
        {
            Inicializa();
        }

        /// <summary>
        /// The row must exist before ActualizarPathImagen can update it, and PathImagen is final
        /// only after GuardarImagen, so these three calls must stay in this order.
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
            GuardarImagen();
            ActualizarPathImagen();
        }

        /// <summary>
        /// GuardarImagen runs first so that PathImagen already holds the path the :path parameter
        /// saves. fk_certificacion changes only when the flag is true. The modification date comes
        /// from the database's sysdate rather than FechaModifica, and UsuarioIngresa is never
        /// written.
        /// </summary>
        public void Actualizar(Boolean actualizarIdCertificacion)
        {
            GuardarImagen();
            StringBuilder sb = new StringBuilder();
            sb.Append(" Update mmt_socio_certificacion set");
            sb.Append(" producto_certificado = :producto");
            if (actualizarIdCertificacion)
            {
                sb.Append(" ,fk_certificacion = " + IdCertificacion);
            }
            sb.Append(" ,path_imagen = :path");
            sb.Append(" ,fecha_modifica = sysdate");
            sb.Append(" ,usuario_modifica = :usuario");
            sb.Append(" where pk_socio_certificacion = :Id");
            DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":producto", DbType.String, ProductoCertificado)
                .AddParameter(":path", DbType.String, PathImagen)
                .AddParameter(":usuario", DbType.String, UsuarioModifica)
                .AddParameter(":Id", DbType.Int32, IdSocioCertificacion)
                .ExecuteNonQuery();
        }

        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }

        /// <summary>
        /// Reads only rows with estado_registro 'A' for the socio, joined to mmt_certificacion for
        /// the name. Columns are read by position, so the SELECT order must stay in step with the
        /// GetValue indexes. Column 1 (fk_socio) is fetched, but IdSocio is taken from the
        /// argument. No image is read here; each item loads its file on first access.
        /// </summary>
        public static IEnumerable<MmtSocioCertificacion> Obtener(Int32 pIdSocio, String pBasePath)
        {
            List<MmtSocioCertificacion> lstCertificaciones = new List<MmtSocioCertificacion>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" Select sc.pk_socio_certificacion");
            sb.Append(" ,sc.fk_socio");
            sb.Append(" ,sc.fk_certificacion");
            sb.Append(" ,c.nombre_certificacion");
            sb.Append(" ,sc.producto_certificado");
            sb.Append(" ,sc.path_imagen");
            sb.Append(" From mmt_socio_certificacion sc, mmt_certificacion c");
            sb.Append(" Where sc.estado_registro = 'A'");
            sb.Append(" And sc.fk_socio = " + pIdSocio);
            sb.Append(" And sc.fk_certificacion = c.pk_certificacion");

            using (IDataReader rd = DBCommand.SqlCommand(sb.ToString())
                                        .ExecuteReader())
            {
                while (rd.Read())
                {
                    MmtSocioCertificacion item;

                    item = new MmtSocioCertificacion();
                    item.PathBase = pBasePath;
                    item.IdSocioCertificacion = Int32.Parse(rd.GetValue(0).ToString());
                    item.IdSocio = pIdSocio;
                    item.IdCertificacion = Int32.Parse(rd.GetValue(2).ToString());
                    item.NombreCertificacion = rd.GetValue(3).ToString();
                    item.ProductoCertificado = rd.GetValue(4).ToString();
                    // A NULL path_imagen arrives as DBNull, whose text is empty. Both the image
                    // getter and ObtenerPathImagen treat that as no path.
                    item.PathImagen = rd.GetValue(5).ToString();

                    lstCertificaciones.Add(item);
                }
            }

            return lstCertificaciones;
        }

        /// <summary>
        /// Does nothing unless image bytes were set or already loaded, so an untouched object
        /// leaves disk and PathImagen unchanged. Otherwise it fixes PathImagen, creates the folder
        /// if missing, deletes any old file and writes the cached bytes in its place.
        /// </summary>
        public void GuardarImagen()
        {
            if (_imagenCertificacion != null)
            {
                PathImagen = ObtenerPathImagen();

                String PathArchivo = PathBase + PathImagen.Replace("/", "\\");

                if (!String.IsNullOrEmpty(PathArchivo))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(PathArchivo)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(PathArchivo));
                    }

                    File.Delete(PathArchivo);
                    File.WriteAllBytes(PathArchivo, ImagenCertificacion);

                }
            }
        }

        public void ActualizarPathImagen()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" Update mmt_socio_certificacion set");
            sb.Append(" path_imagen = :path");
            sb.Append(" where pk_socio_certificacion = :Id");
            DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":path", DbType.String, PathImagen)
                .AddParameter(":id", DbType.Int32, IdSocioCertificacion)
                .ExecuteNonQuery();
        }

        /// <summary>
        /// Reading ImagenCertificacion here may load the whole file just to learn whether one
        /// exists. Neither PathImagen nor the table row is cleared.
        /// </summary>
        public void BorrarImagen()
        {
            String PathArchivo = PathBase + PathImagen.Replace("/", "\\");

            if (ImagenCertificacion != null)
            {
                File.Delete(PathArchivo);
            }
        }
    }
}
