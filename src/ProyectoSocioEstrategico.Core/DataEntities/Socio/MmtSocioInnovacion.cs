/*
 * Links a socio to innovation types in MMT_SOCIO_INNOVACION, keyed by FK_INNOVACION and FK_SOCIO,
 * with a free-text description per type. Insert, update and delete hand the object to SQLBuild,
 * which reads the Column attributes. Get returns a fixed list of six types built in memory without
 * touching the database. Obtener merges the socio's rows with the active catalog in
 * mmt_innovacion, so every active type appears, with an empty description where the socio has
 * none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Text;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core
{
	[Table(Name="MMT_SOCIO_INNOVACION")]
    public class MmtSocioInnovacion
    {
        [Column(IsPrimaryKey=true, Name = "FK_INNOVACION", IsDbGenerated = false, DbType = "int")]
        public Int32 IdInnovacion { get; set; }

        [Column(IsPrimaryKey = true, Name = "FK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public Int32 IdSocio { get; set; }

        [Column(IsPrimaryKey = false, Name = "DESCRIPCION", IsDbGenerated = false, DbType = "string")]
        public String Descripcion { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USAURIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public String UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        // -----------------------------------------
        // ATRIBUTOS NO ASOCIADOS A MAPEO
        // -----------------------------------------

        public string NombreInnovacion { get; set; }

		/// <summary>
		/// NombreInnovacion is not reset here and starts null; only Get and Obtener fill it.
		/// </summary>
		private void Inicializa()
		{
			IdInnovacion = 0;
			IdSocio = 0;
			Descripcion = String.Empty;
			UsuarioIngresa = String.Empty;
			UsuarioModifica = String.Empty;
			FechaModifica = DateTime.MinValue;
		}

		public MmtSocioInnovacion()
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

        public void Borrar()
        {
			SQLBuild.ExecuteDeleteStatement(this);
        }

        /// <summary>
        /// Ids 1 to 6 and their names are literals, and nothing here checks them against
        /// mmt_innovacion. IdSocio stays 0 and every Descripcion is empty; the first item's
        /// explicit "" is the same value Inicializa already set.
        /// </summary>
        public static IEnumerable<MmtSocioInnovacion> Get()
        {
            List<MmtSocioInnovacion> lstItems = new List<MmtSocioInnovacion>();
            MmtSocioInnovacion item;

            item = new MmtSocioInnovacion();
            item.IdInnovacion = 1;
            item.NombreInnovacion = "EN PRODUCTO";
            item.Descripcion = "";            
            lstItems.Add(item);

            item = new MmtSocioInnovacion();
            item.IdInnovacion = 2;
            item.NombreInnovacion = "EN EMPAQUE";
            lstItems.Add(item);
            
            item = new MmtSocioInnovacion();
            item.IdInnovacion = 3;
            item.NombreInnovacion = "EN PRESENTACIÓN";
            lstItems.Add(item);

            item = new MmtSocioInnovacion();
            item.IdInnovacion = 4;
            item.NombreInnovacion = "DIVERSIFICACIÓN DE PRODUCTOS";
            lstItems.Add(item);

            item = new MmtSocioInnovacion();
            item.IdInnovacion = 5;
            item.NombreInnovacion = "EN MODELO DE NEGOCIO";
            lstItems.Add(item);

            item = new MmtSocioInnovacion();
            item.IdInnovacion = 6;
            item.NombreInnovacion = "MARKETING";
            lstItems.Add(item);

            return lstItems;
        }

        /// <summary>
        /// Rows the socio has come with their own description, and active catalog rows the socio
        /// lacks come with '' as description. The result is sorted by the second column, the
        /// description, not by name. With catalog entries 1 to 3 active and a row for 2 with
        /// description "X", the list holds 1 and 3 with empty text and 2 with "X". Unlike the
        /// sibling readers, it returns a List.
        /// </summary>
        public static List<MmtSocioInnovacion> Obtener(Int32 pIdSocio)
        {
            List<MmtSocioInnovacion> lstItemSocio = new List<MmtSocioInnovacion>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" Select si.fk_innovacion,");
            sb.Append(" si.descripcion,");
            sb.Append(" i.nombre_innovacion");
            sb.Append(" from MMT_SOCIO_INNOVACION si, mmt_innovacion i");
            sb.Append(" Where si.fk_socio = " + pIdSocio);
            sb.Append(" And si.fk_innovacion = i.pk_innovacion");
            sb.Append(" Union");
            sb.Append(" select pk_innovacion");
            sb.Append(" ,'' descripcion");
            sb.Append(" ,nombre_innovacion");
            sb.Append(" From mmt_innovacion");
            sb.Append(" Where estado_registro = 'A'");
            sb.Append(" And not exists (select 1 ");
            sb.Append(" from mmt_socio_innovacion ");
            sb.Append(" where fk_socio = " + pIdSocio);
            sb.Append(" And fk_innovacion = pk_innovacion)");
            sb.Append(" Order by 2");

            using (IDataReader rd = DBCommand.SqlCommand(sb.ToString())
                                        .ExecuteReader())
            {
                while (rd.Read())
                {
                    MmtSocioInnovacion item;

                    item = new MmtSocioInnovacion();
                    item.IdSocio = pIdSocio;
                    item.IdInnovacion = Int32.Parse(rd.GetValue(0).ToString());
                    // A NULL description reads back as empty, because DBNull's text is the empty
                    // string.
                    item.Descripcion = rd.GetValue(1).ToString();
                    item.NombreInnovacion = rd.GetValue(2).ToString();

                    lstItemSocio.Add(item);
                }
            }
            return lstItemSocio;
        }
    }
}
