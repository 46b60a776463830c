using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    /// <summary>
    /// Paises del Mercado al que está interesado en Contactar. Se usa para el mapeo
    /// (Mapping) de acuerdo a la tabla MMT_SOCIO_MERCADO_CONTACTAR de la base de datos P41MARKETING
    /// </summary>
    [Table(Name = "MMT_SOCIO_MERCADO_CONTACTAR")]
    public class MmtSocioMercadoContactar
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_PAIS", IsDbGenerated = false, DbType = "string")]
        public string IdPais
        {
            get;
            set;
        }

        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio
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
        /// Inicializa los variables a ser utilizados.
        /// </summary>
        private void Inicializa()
        {
            IdPais          = string.Empty;
            IdSocio         = 0;
            UsuarioIngresa  = string.Empty;
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtSocioMercadoContactar()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar Socio Mercado Contactar.
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement();
        }

        /// <summary>
        /// Metodo para actualizar el Socio Mercado Contactar.
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Metodo para borrar el registro del Socio Mercado Contactar.
        /// </summary>
        public void Borrar()
        {
            this.ExecuteDeleteStatement();
        }

        /// <summary>
        /// Elimina todos los registros de un socio, con el objetivo de agregar nuevos registros
        /// </summary>
        /// <param name="pIdSocio">Id Socio</param>
        public static void Borrar(int pIdSocio)
        {
            DBCommand.SqlCommand(" Delete from mmt_socio_mercado_contactar where pk_socio = :idSocio")
            .AddParameter(":idSocio", DbType.String, pIdSocio)
            .ExecuteNonQuery();
        }

        /// <summary>
        /// Obtiene los registros de Mercados que desea contactar
        /// </summary>
        /// <param name="pIdSocio">Id Socio</param>
        /// <returns>Listado de objetos de la clase MmtSocioMercadoContactar</returns>
        public static IEnumerable<MmtSocioMercadoContactar> Obtener(int pIdSocio)
        {
            List<MmtSocioMercadoContactar> listado = new List<MmtSocioMercadoContactar>();

            StringBuilder query = new StringBuilder();
            query.Append(" Select pk_pais");
            query.Append(" From mmt_socio_mercado_contactar");
            query.Append(" Where pk_socio = " + pIdSocio);

            using (IDataReader reader = DBCommand.SqlCommand(query.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtSocioMercadoContactar dataSelected = new MmtSocioMercadoContactar();
                    dataSelected.IdPais = reader.GetValue(0).ToString();
                    dataSelected.IdSocio = pIdSocio;

                    listado.Add(dataSelected);
                }
            }
            return listado;
        }
    }
}
