/*
 * Maps one attached document of a socio, a row of MMT_SOCIO_DOCUMENTO whose UBICACION holds the
 * file's path. Insert, update and delete go through SQLBuild using the Column attributes. Obtener
 * lists a socio's active documents, and GetPath looks up one document's path by id. NombreArchivo
 * derives a display name from that path and is not mapped to any column.
 */
using System;
using System.Data.Linq.Mapping;
using System.IO;
using System.Text;
using SIE.Tools;
using System.Data;
using SIE.DataAccess;

namespace Connecting.Core
{
    [Table(Name="MMT_SOCIO_DOCUMENTO")]
    public class MmtSocioDocAdjunto
    {
        // -------------------------------------------
        // ATRIBUTOS DE MAPEO CON TABLA: MMT_SOCIO_DOCUMENTO
        // -------------------------------------------
        [Column(IsPrimaryKey=true, Name = "PK_SOCIO_DOCUMENTO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocioDocumento { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocio { get; set; }

        [Column(IsPrimaryKey = false, Name = "DESCRIPCION", IsDbGenerated = false, DbType = "string")]
        public String Descripcion { get; set; }

        [Column(IsPrimaryKey = false, Name = "UBICACION", IsDbGenerated = false, DbType = "string")]
        public String Ubicacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public String UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        // -------------------------------------------
        // ATRIBUTOS DE MAPEO NO ASOCIADOS A MAPEOS
        // -------------------------------------------
        public string NombreArchivo
        {
            // Returns the last segment of Ubicacion, so "docs\acta.pdf" gives "acta.pdf". An empty
            // or null Ubicacion gives the fixed text "Sin archivo" instead of an empty name.
            get
            {
                if (!String.IsNullOrEmpty(Ubicacion))
                {
                    return Path.GetFileName(Ubicacion);
                }
                else
                {
                    return "Sin archivo";
                }
            }
        }

		private void Inicializa()
		{
			IdSocioDocumento = 0;
			IdSocio = 0;
			Descripcion = String.Empty;
			UsuarioIngresa = String.Empty;
			UsuarioModifica = String.Empty;
			FechaModifica = DateTime.MinValue;
			Ubicacion = String.Empty;
		}

		public MmtSocioDocAdjunto()
		{
			Inicializa();
		}

		public void Insertar()
		{
			// Passes true as the second argument, as MmtSocioCrecimiento and MmtSocioCertificacion
			// do.
			SQLBuild.ExecuteInsertStatement(this, true);
		}

        public void Actualizar()
        {
			SQLBuild.ExecuteUpdateStatement(this);
        }

        public void Borrar()
        {
			SQLBuild.ExecuteDeleteStatement(this);
        }

		/// <summary>
		/// Reads only documents with estado_registro 'A' for the given socio; the audit columns are
		/// not selected.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<MmtSocioDocAdjunto> Obtener(Int32 pIdSocio)
		{
            StringBuilder sb = new StringBuilder();
            sb.Append(" Select pk_socio_documento");
            sb.Append(" ,fk_socio");
            sb.Append(" ,descripcion");
            sb.Append(" ,ubicacion");
            sb.Append(" From mmt_socio_documento");
            sb.Append(" Where estado_registro = 'A'");
            sb.Append(" And fk_socio =  " + pIdSocio);

			return SQLBuild.Get<MmtSocioDocAdjunto>(new MmtSocioDocAdjunto(), sb.ToString() );
		}

        /// <summary>
        /// The id goes in as a bound Int32 parameter. ExecuteScalar yields null when no active row
        /// matches, and that becomes an empty string. A NULL ubicacion comes back as DBNull, whose
        /// text is also empty, so callers cannot tell a missing document from one without a path.
        /// </summary>
        public static String GetPath(Int32 pIdDocumento)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" Select ubicacion");
            sb.Append(" from mmt_socio_documento");
            sb.Append(" Where pk_socio_documento = :idDocumento");
            sb.Append(" And estado_registro = 'A'");

            object o = DBCommand.SqlCommand(sb.ToString())
                                .AddParameter(":idDocumento", DbType.Int32, pIdDocumento)
                                .ExecuteScalar();
            if (o == null)
            {
                return string.Empty;
            }
            else
            {
                return o.ToString();
            }
        }
	}
}
