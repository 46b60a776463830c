using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Mercado al que el socio podría acceder. Se usa para el mapeo
    /// (Mapping) de acuerdo a la tabla MMT_SOCIO_MERCADO de la base de datos P41MARKETING
    /// </summary>
    [Table(Name = "MMT_SOCIO_MERCADO")]
    public class MmtSocioMercado
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_SOCIO_MERCADO", IsDbGenerated = false, DbType = "int")]
        public int IdSocioMercado
        {
            get;
            set;
        }

        /// <summary>
        /// Descripcion del Nombre del Mercado
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NOMBRE_MERCADO", IsDbGenerated = false, DbType = "string")]
        public string NombreMercado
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
        /// Fk Socio
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio
        {
            get;
            set;
        }

        /// <summary>
        /// Inicializa los variables a ser utilizados.
        /// </summary>
        private void Inicializa()
        {
            IdSocioMercado      = 0;
            NombreMercado       = string.Empty;
            UsuarioIngresa      = string.Empty;
            UsuarioModifica     = string.Empty;
            FechaModifica       = DateTime.MinValue;
            IdSocio             = 0;
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtSocioMercado()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar Socio Mercado.
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement(true);
        }

        /// <summary>
        /// Metodo para actualizar el Socio Mercado.
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Metodo para borrar el registro del Socio Mercado.
        /// </summary>
        public void Borrar()
        {
            this.ExecuteDeleteStatement();
        }

        /// <summary>
        /// Obtener los Mercados del Socio.
        /// </summary>
        /// <param name="pIdSocio">Id del Socio</param>
        /// <returns>Listado de los Mercados del Socio</returns>
        public static IEnumerable<MmtSocioMercado> Obtener(int pIdSocio)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Select pk_socio_mercado");
            query.Append(" ,nombre_mercado");
            query.Append(" ,fk_socio");
            query.Append(" From mmt_socio_mercado");
            query.Append(" Where estado_registro = 'A'");
            query.Append(" And fk_socio = " + pIdSocio);

            return new MmtSocioMercado().Get<MmtSocioMercado>(query.ToString());
        }
    }
}
