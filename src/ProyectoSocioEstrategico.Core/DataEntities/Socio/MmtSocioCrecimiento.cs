/*
 * Maps one growth figure of a socio per row of MMT_SOCIO_CRECIMIENTO: a country, a volume and a
 * percentage. Insert, update and delete pass the object to SQLBuild and rely on the Column
 * attributes. The reader builds its own SELECT and lets SQLBuild.Get turn the rows into objects.
 */
using System;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.Tools;

namespace Connecting.Core
{
    [Table(Name="MMT_SOCIO_CRECIMIENTO")]
    public class MmtSocioCrecimiento
    {
        // -------------------------------------------
        // ATRIBUTOS DE MAPEO CON TABLA: MMT_SOCIO_CRECIMIENTO
        // -------------------------------------------
        [Column(IsPrimaryKey = true, Name = "PK_SOCIO_CRECIMIENTO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocioCrecimiento { get; set; }

        /// <summary>
        /// The country key is text, unlike the other foreign keys in these classes, which are
        /// Int32.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_PAIS", IsDbGenerated = false, DbType = "string")]
        public String IdPais { get; set; }

        [Column(IsPrimaryKey = false, Name = "VOLUMEN", IsDbGenerated = false, DbType = "int")]
        public Int32 Volumen { get; set; }

        /// <summary>
        /// Being Int32, the percentage holds whole numbers only, for example 12 rather than 12.5.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "VALOR_PORCENTAJE", IsDbGenerated = false, DbType = "int")]
        public Int32 ValorPorcentaje { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck=UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public String UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocio { get; set; }

		private void Inicializa()
		{
			IdSocioCrecimiento = 0;
			IdPais = String.Empty;
			Volumen = 0;
			ValorPorcentaje = 0;
			UsuarioIngresa = String.Empty;
			UsuarioModifica = String.Empty;
			FechaModifica = DateTime.MinValue;
			IdSocio = 0;
		}

		public MmtSocioCrecimiento()
		{
			Inicializa();
		}

		public void Insertar()
		{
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
        /// Reads only rows with estado_registro 'A' for the given socio; the audit columns are not
        /// selected. The id is appended as decimal text, so socio 42 yields "And fk_socio = 42".
        /// </summary>
        public static System.Collections.Generic.IEnumerable<MmtSocioCrecimiento> Obtener(Int32 pIdSocio)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" Select pk_socio_crecimiento");
            sb.Append(" ,fk_pais");
            sb.Append(" ,volumen");
            sb.Append(" ,valor_porcentaje");
            sb.Append(" ,fk_socio");
            sb.Append(" From mmt_socio_crecimiento");
            sb.Append(" Where estado_registro = 'A'");
            sb.Append(" And fk_socio = " + pIdSocio);

			return SQLBuild.Get<MmtSocioCrecimiento>(new MmtSocioCrecimiento(), sb.ToString());
		}
	}
}
