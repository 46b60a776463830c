/*
 * Maps one contact of a socio, a row of MMT_CONTACTO keyed by the string PK_CONTACTO and linked
 * through FK_SOCIO and FK_TIPO_CONTACTO. Every operation hands the object itself to SQLBuild, so
 * table, column and key names come only from the Table and Column attributes and must match the
 * schema. The constructor sets every property to empty, zero or DateTime.MinValue, so none starts
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using SIE.Tools;

namespace Connecting.Core
{
    [Table(Name="MMT_CONTACTO")]
    public class MmtSocioContacto
    {
        // -------------------------------------------
        // ATRIBUTOS DE MAPEO CON TABLA: MMT_CONTACTO
        // -------------------------------------------
        [Column(IsPrimaryKey = true, Name = "PK_CONTACTO", IsDbGenerated = false, DbType = "string")]
        public String IdContacto { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public String Nombre { get; set; }

        [Column(IsPrimaryKey = false, Name = "PUESTO", IsDbGenerated = false, DbType = "string")]
        public String Puesto { get; set; }

        [Column(IsPrimaryKey = false, Name = "CORREO_ELECTRONICO", IsDbGenerated = false, DbType = "string")]
        public String CorreoElectronico { get; set; }

        [Column(IsPrimaryKey = false, Name = "TELEFONO", IsDbGenerated = false, DbType = "string")]
        public String Telefono { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_SKYPE", IsDbGenerated = false, DbType = "string")]
        public String UsuarioSkype { get; set; }

        /// <summary>
        /// In LINQ to SQL mapping terms, UpdateCheck.Never keeps this column out of
        /// optimistic-concurrency checks.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck=UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public String UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_ANULACION", IsDbGenerated = false, DbType = "string")]
        public String UsuarioAnula { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ANULACION", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAnula { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_TIPO_CONTACTO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdTipoContacto { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocio { get; set; }

		private void Inicializa()
		{
			IdContacto = String.Empty;
			Nombre = String.Empty;
			Puesto = String.Empty;
			CorreoElectronico = String.Empty;
			Telefono = String.Empty;
			UsuarioSkype = String.Empty;
			UsuarioIngresa = String.Empty;
			UsuarioModifica = String.Empty;
			FechaModifica = DateTime.MinValue;
			UsuarioAnula = String.Empty;
			FechaAnula = DateTime.MinValue;
			IdTipoContacto = 0;
			IdSocio = 0;
		}

		public MmtSocioContacto()
		{
			Inicializa();
		}

		/// <summary>
		/// Called without the second argument that MmtSocioCrecimiento, MmtSocioDocAdjunto and
		/// MmtSocioCertificacion pass as true.
		/// </summary>
		public void Insertar()
		{
			SQLBuild.ExecuteInsertStatement(this);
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
		/// Passes only a blank instance and no SQL text. The sibling classes' Obtener methods build
		/// a WHERE on fk_socio and estado_registro, but nothing here limits the result to one
		/// socio.
		/// </summary>
		public static IEnumerable<MmtSocioContacto> Obtener()
		{
			return SQLBuild.Get<MmtSocioContacto>(new MmtSocioContacto());
		}
    }
}
