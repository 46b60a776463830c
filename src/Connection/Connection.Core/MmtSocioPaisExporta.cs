using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Paises a los que el socio podría acceder. Se usa para el mapeo
    /// (Mapping) de acuerdo a la tabla MMT_SOCIO_PAIS_EXPORTA de la base de datos P41MARKETING
    /// </summary>
    [Table(Name = "MMT_SOCIO_PAIS_EXPORTA")]
    public class MmtSocioPaisExporta
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_PAIS_EXPORTA", IsDbGenerated = false, DbType = "int")]
        public int IdPaisExporta
        {
            get;
            set;
        }

        /// <summary>
        /// Fk Pais
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_PAIS", IsDbGenerated = false, DbType = "string")]
        public string IdPais
        {
            get;
            set;
        }

        /// <summary>
        /// Fk Socio
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio
        {
            get;
            set;
        }

        /// <summary>
        /// Producto
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "PRODUCTO", IsDbGenerated = false, DbType = "string")]
        public string Producto
        {
            get;
            set;
        }        

        /// <summary>
        /// Usuario que ingreso el Registro
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa
        {
            get;
            set;
        }

        /// <summary>
        /// Usuario que Modifica el Registro
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica
        {
            get;
            set;
        }

        /// <summary>
        ///  Fecha de Modificacion
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica
        {
            get;
            set;
        }

        /// <summary>
        /// Descripcion del Pais.
        /// Columna utilizada para Query
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "DESCRIPCION", IsDbGenerated = false, DbType = "string", IsDiscriminator = true)]
        public string NombrePais
        {
            get;
            set;
        }

        /// <summary>
        /// Inicializa los variables a ser utilizados.
        /// </summary>
        private void Inicializa()
        {
            IdPaisExporta   = 0;
            IdPais          = string.Empty;
            IdSocio         = 0;
            Producto        = string.Empty;            
            UsuarioIngresa  = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica   = DateTime.MinValue;

            NombrePais      = string.Empty;
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtSocioPaisExporta()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar pais de exportación del Socio.
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement(true);
        }

        /// <summary>
        /// Metodo para actualizar el pais de exportación del Socio.
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Metodo para borrar el pais de exportación del Socio.
        /// </summary>
        public void Borrar()
        {
            this.ExecuteDeleteStatement();
        }

        /// <summary>
        /// Método para cargar los países de exportación del Socio.
        /// </summary>
        /// <param name="pIdSocio">Id del Socio</param>
        /// <returns>Listado de los Países de exportación</returns>
        public static IEnumerable<MmtSocioPaisExporta> Obtener(int pIdSocio)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Select pe.pk_pais_exporta");
            query.Append(" ,pe.fk_pais");
            query.Append(" ,pe.producto");
            query.Append(" ,pe.fk_socio");
            query.Append(" ,p.descripcion");
            query.Append(" From mmt_socio_pais_exporta pe, mmt_pais p");
            query.Append(" Where pe.estado_registro = 'A'");
            query.Append(" And pe.fk_socio = " + pIdSocio);
            query.Append(" And pe.fk_pais = pais");
            query.Append(" Order by pe.producto");

            return new MmtSocioPaisExporta().Get<MmtSocioPaisExporta>(query.ToString());
        }
    }
}
