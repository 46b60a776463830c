/*
 * Maps rows of MMT_ACTIVIDAD_COMERCIAL to objects through the Table and Column attributes. Each
 * instance can insert, update or soft-delete its own row, and a static method lists the active
 * rows. A new instance starts with zeroed or empty values. The caller fills the key and fields
 * before calling Insertar or Actualizar, which pass the whole object to SQLBuild. Borrar marks
 * estado_registro as 'B' instead of removing the row. Obtener returns only rows whose
 * estado_registro is 'A', so a deleted activity drops out of later lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIE.Tools;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
	using System.Data.Linq.Mapping;
	
	/// <summary>
	/// MMT_ACTIVIDAD_COMERCIAL
	/// </summary>
	[Table(Name="MMT_ACTIVIDAD_COMERCIAL")]
	public class MmtActividadComercial
	{
		/// <summary>
		/// PK_ACTIVIDAD_COMERCIAL
		/// </summary>
		[Column(Name = "PK_ACTIVIDAD_COMERCIAL", IsPrimaryKey = true, IsDbGenerated = false, DbType = "Int32")]
		public int IdActividadComercial { get; set; }
		/// <summary>
		/// ACTIVIDAD_COMERCIAL
		/// </summary>
		[Column(Name = "ACTIVIDAD_COMERCIAL", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
		public string ActividadComercial { get; set; }
		/// <summary>
		/// USUARIO_INGRESA
		/// </summary>
		[Column(Name = "USUARIO_INGRESA", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string", UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
		public string UsuarioIngresa { get; set; }
		/// <summary>
		/// USUARIO_MODIFICA
		/// </summary>
		[Column(Name = "USUARIO_MODIFICA", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
		public string UsuarioModifica { get; set; }
		/// <summary>
		/// FECHA_MODIFICA
		/// </summary>
		[Column(Name = "FECHA_MODIFICA", IsPrimaryKey = false, IsDbGenerated = false, DbType = "datetime")]
		public DateTime FechaModifica { get; set; }




		/// <summary>
		/// Inicializar propiedades de clase.
		/// </summary>
		private void Inicializa()
		{
			// Strings start as empty rather than null and the date as DateTime.MinValue, so a
			// fresh instance carries no null text into an insert or update.
			IdActividadComercial = 0;
			ActividadComercial = String.Empty;
			UsuarioIngresa = String.Empty;
			UsuarioModifica = String.Empty;
			FechaModifica = DateTime.MinValue;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public MmtActividadComercial()
		{
			Inicializa();
		}

		/// <summary>
		/// Insertar
		/// </summary>
		public void Insertar()
		{
			SQLBuild.ExecuteInsertStatement(this, true);
		}

		/// <summary>
		/// Actualizar
		/// </summary>
		public void Actualizar()
		{
			SQLBuild.ExecuteUpdateStatement(this);
		}

		/// <summary>
		/// Borrar registro
		/// </summary>
		/// <param name="pUsuario">Nombre del usuario</param>
		public void Borrar(string pUsuario)
		{
			// Only the row whose key equals this instance's IdActividadComercial is marked, so the
			// key must be filled first. On an instance still holding the default 0, only a row
			// with key 0 would be touched.
			StringBuilder tSql = new StringBuilder();
			tSql.Append(" Update MMT_ACTIVIDAD_COMERCIAL");
                tSql.Append(" set");
                tSql.Append(" estado_registro = 'B'");
                tSql.Append(",usuario_anulacion = :usuario");
                // Sysdate is evaluated by the database server when the update runs, not taken from
                // the application clock.
                tSql.Append(" ,fecha_anulacion = Sysdate");
			tSql.Append(" where PK_ACTIVIDAD_COMERCIAL = :idActividad ");

			// The user name and the key are bound as parameters under the same names used in the
			// statement text.
			DBCommand.SqlCommand(tSql.ToString()).AddParameter(":usuario", DbType.String, pUsuario)
																	.AddParameter(":idActividad", DbType.Int32, 
																	IdActividadComercial).ExecuteNonQuery();
		}

		/// <summary>
		/// Obtener registros
		/// </summary>
		/// <returns>Datos</returns>
		public static List<MmtActividadComercial> Obtener()
		{
		    // Only the key and name columns are selected, and the rows come back sorted by name in
		    // ascending order.
		    StringBuilder tSql = new StringBuilder();
		    tSql.Append(" Select pk_actividad_comercial,");
		    tSql.Append(" actividad_comercial");
		    tSql.Append(" From mmt_actividad_comercial");
                tSql.Append(" Where estado_registro = 'A'");
		    tSql.Append(" Order by actividad_comercial");

		    return SQLBuild.Get<MmtActividadComercial>(new MmtActividadComercial(), tSql.ToString());
		}
	}
}
