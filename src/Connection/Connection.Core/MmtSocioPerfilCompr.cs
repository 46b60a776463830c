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
    /// Perfil del Socio que busca para comprar.
    /// </summary>
    [Table(Name = "MMT_SOCIO_PERFIL_COMPR")]
    public class MmtSocioPerfilCompr
    {
        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio
        {
            get;
            set;
        }

        /// <summary>
        /// Llave Primaria
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "FK_ACTIVIDAD_COMERCIAL", IsDbGenerated = false, DbType = "int")]
        public int IdActividadComercial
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
            IdSocio                 = 0;
            IdActividadComercial    = 0;         
            UsuarioIngresa          = string.Empty;
        }

        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public MmtSocioPerfilCompr()
        {
            Inicializa();
        }

        /// <summary>
        /// Metodo para insertar registro de Perfil de Comprador del Socio
        /// </summary>
        public void Insertar()
        {
            this.ExecuteInsertStatement();
        }

        /// <summary>
        /// Metodo para actualizar registro de Perfil de Comprador del Socio
        /// </summary>
        public void Actualizar()
        {
            this.ExecuteUpdateStatement();
        }

        /// <summary>
        /// Metodo para borrar registro de Perfil de Comprador del Socio
        /// </summary>
        public void Borrar()
        {
            this.ExecuteDeleteStatement();
        }

        /// <summary>
        /// Elimina todos los registros de Perfil de Comprador de un socio
        /// </summary>
        public static void Borrar(int pIdSocio)
        {
            DBCommand.SqlCommand(" Delete from MMT_SOCIO_PERFIL_COMPR where fk_socio = :idSocio")
                     .AddParameter(":idSocio", DbType.String, pIdSocio)
                     .ExecuteNonQuery();
            
        }

        /// <summary>
        /// Cargar un listado del Perfil del Comprador
        /// </summary>
        /// <param name="pIdSocio">Id del Socio</param>
        /// <returns>Listado de objetos de la clase MmtSocioPerfilCompr</returns>
        public static IEnumerable<MmtSocioPerfilCompr> Obtener(int pIdSocio)
        {
            List<MmtSocioPerfilCompr> listado = new List<MmtSocioPerfilCompr>();

            StringBuilder query = new StringBuilder();
            query.Append(" Select FK_ACTIVIDAD_COMERCIAL");
            query.Append(" from MMT_SOCIO_PERFIL_COMPR");
            query.Append(" Where fk_socio = " + pIdSocio);

            using (IDataReader reader = DBCommand.SqlCommand(query.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtSocioPerfilCompr dataSelected = new MmtSocioPerfilCompr();
                    dataSelected.IdSocio = pIdSocio;
                    dataSelected.IdActividadComercial = Int32.Parse(reader.GetValue(0).ToString());
                    
                    listado.Add(dataSelected);
                }
            }
            return listado;
        }
    }
}
