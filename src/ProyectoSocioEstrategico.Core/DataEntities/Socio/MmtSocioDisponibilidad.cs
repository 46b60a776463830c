/*
 * Records which availability options a socio has, as rows of MMT_SOCIO_DISPONIBILIDAD keyed by
 * both FK_DISPONIBILIDAD and FK_SOCIO, with Respuesta defaulting to "N". Insertar adds rows one
 * object at a time, while the static Borrar removes every row of a socio in one statement. Get
 * merges the socio's rows with the catalog in mmt_disponibilidad into one list of options, each
 * marked 'S' or 'N'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core
{
    [Table(Name = "MMT_SOCIO_DISPONIBILIDAD")]
    public class MmtSocioDisponibilidad
    {
        // -------------------------------------------
        // ATRIBUTOS DE MAPEO CON TABLA: MMT_SOCIO_DISPONIBILIDAD
        // -------------------------------------------
        [Column(IsPrimaryKey = true, Name = "FK_DISPONIBILIDAD", IsDbGenerated = false, DbType = "int")]
        public Int32 IdDisponibilidad { get; set; }

        /// <summary>
        /// Second half of the composite key, together with IdDisponibilidad.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocio { get; set; }

        [Column(IsPrimaryKey = false, Name = "RESPUESTA", IsDbGenerated = false, DbType = "string", IsDiscriminator = true)]
        public String Respuesta { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        // -------------------------------------------
        // ATRIBUTOS DE MAPEO CON OTRAS TABLAS
        // -------------------------------------------
        public string NombreDisponibilidad { get; set; }

		/// <summary>
		/// Respuesta is set to empty and then to "N" below, so a new object reads as not available
		/// until a caller sets it.
		/// </summary>
		private void Inicializa()
		{
			IdDisponibilidad = 0;
			IdSocio = 0;
			Respuesta = String.Empty;
			UsuarioIngresa = string.Empty;
            NombreDisponibilidad = String.Empty;
			
			//Fijar no disponibilidad
			Respuesta = "N";
		}

        public MmtSocioDisponibilidad()
        {
            Inicializa();
        }

		public void Insertar()
		{
			SQLBuild.ExecuteInsertStatement(this);
		}

        public void Actualizar()
        {
			SQLBuild.ExecuteUpdateStatement(this);
        }        

		/// <summary>
		/// Deletes every availability row of the socio, whatever its Respuesta. A socio with no
		/// rows leaves the table unchanged.
		/// </summary>
		public static void Borrar(Int32 pIdSocio)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("  Delete from MMT_SOCIO_DISPONIBILIDAD");
			sb.Append(String.Format(" Where fk_socio = {0}", pIdSocio));

			DBCommand.SqlCommand(sb.ToString()).ExecuteNonQuery();
		}

        /// <summary>
        /// The first branch returns the socio's rows marked 'S', with no estado_registro filter.
        /// The second returns active catalog entries the socio lacks, marked 'N'. With active
        /// options 1, 2 and 3 and a row only for 2, the list is 1 'N', 2 'S', 3 'N', in whatever
        /// order the database returns, since there is no ORDER BY. Respuesta comes from these
        /// literals, not from the RESPUESTA column.
        /// </summary>
        public static IEnumerable<MmtSocioDisponibilidad> Get(Int32 pIdSocio)
        {
            List<MmtSocioDisponibilidad> lstDisponibilidad = new List<MmtSocioDisponibilidad>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" Select fk_disponibilidad");
            sb.Append(" ,'S'");
            sb.Append(" ,nombre_disponibilidad");
            sb.Append(" From mmt_socio_disponibilidad, mmt_disponibilidad");
            sb.Append(" Where fk_socio = " + pIdSocio);
            sb.Append(" And fk_disponibilidad = pk_disponibilidad");
            sb.Append(" Union");
            sb.Append(" select pk_disponibilidad");
            sb.Append(" ,'N'");
            sb.Append(" ,nombre_disponibilidad");
            sb.Append(" from mmt_disponibilidad");
            sb.Append(" Where estado_registro = 'A'");
            sb.Append(" And not exists (select 1");
            sb.Append(" From mmt_socio_disponibilidad ");
            sb.Append(" Where fk_socio = " + pIdSocio);
            sb.Append(" And pk_disponibilidad = fk_disponibilidad)");

            using (IDataReader rd = DBCommand.SqlCommand(sb.ToString())
                                        .ExecuteReader())
            {
                while (rd.Read())
                {
                    MmtSocioDisponibilidad item;

                    item = new MmtSocioDisponibilidad();
                    item.IdSocio = pIdSocio;
                    item.IdDisponibilidad = Int32.Parse(rd.GetValue(0).ToString());
                    item.Respuesta = rd.GetValue(1).ToString();
                    item.NombreDisponibilidad = rd.GetValue(2).ToString();

                    lstDisponibilidad.Add(item);
                }
            }

            return lstDisponibilidad;
        }

        /// <summary>
        /// Selects only fk_disponibilidad, with no estado_registro filter and no catalog name. Get
        /// is the method that supplies names and 'S'/'N' flags.
        /// </summary>
        public static IEnumerable<MmtSocioDisponibilidad> Obtener(Int32 pIdSocio)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select fk_disponibilidad");
            sb.Append(" From MMT_SOCIO_DISPONIBILIDAD");
            sb.Append(" Where fk_socio = " + pIdSocio);
			
            return SQLBuild.Get<MmtSocioDisponibilidad>(new MmtSocioDisponibilidad(), sb.ToString());
        }
    }
}
