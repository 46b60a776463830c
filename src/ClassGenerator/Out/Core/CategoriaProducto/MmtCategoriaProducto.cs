/*
 * Maps rows of MMT_CATEGORIA_PRODUCTO, each tied to a product profile through FK_PERFIL_PRODUCTO,
 * to objects through the Table and Column attributes. Insertar and Actualizar pass the filled
 * instance to SQLBuild. Borrar soft-deletes the row by setting estado_registro to 'B' and
 * recording the user and the server time. Obtener lists only the rows still marked 'A' that belong
 * to one profile, so a deleted category no longer shows up in that list.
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
	/// MMT_CATEGORIA_PRODUCTO
	/// </summary>
	[Table(Name="MMT_CATEGORIA_PRODUCTO")]
	public class MmtCategoriaProducto
	{
		/// <summary>
		/// PK_CATEGORIA_PRODUCTO
		/// </summary>
		[Column(Name = "PK_CATEGORIA_PRODUCTO", IsPrimaryKey = true, IsDbGenerated = false, DbType = "Int32")]
		public int IdCategoriaProducto { get; set; }
		/// <summary>
		/// NOMBRE
		/// </summary>
		[Column(Name = "NOMBRE", IsPrimaryKey = false, IsDbGenerated = false, DbType = "string")]
		public string NombreCategoriaProducto { get; set; }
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
		/// FK_PERFIL_PRODUCTO
		/// </summary>
		[Column(Name = "FK_PERFIL_PRODUCTO", IsPrimaryKey = false, IsDbGenerated = false, DbType = "Int32", UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
		public int IdPerfilProducto { get; set; }




		/// <summary>
		/// Inicializar propiedades de clase.
		/// </summary>
		private void Inicializa()
		{
			// Strings start empty instead of null, the date as DateTime.MinValue and both ids as
			// 0.
			IdCategoriaProducto = 0;
			NombreCategoriaProducto = String.Empty;
			UsuarioIngresa = String.Empty;
			UsuarioModifica = String.Empty;
			FechaModifica = DateTime.MinValue;
			IdPerfilProducto = 0;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public MmtCategoriaProducto()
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
			// Marks only the row whose key is this instance's IdCategoriaProducto, so the key must
			// be set before the call. The audit columns written here are usuario_anula and
			// fecha_anula.
			StringBuilder tSql = new StringBuilder();
			tSql.Append(" Update MMT_CATEGORIA_PRODUCTO");
                tSql.Append(" set");
                tSql.Append(" estado_registro = 'B'");
                tSql.Append(",usuario_anula = :usuario");
                tSql.Append(" ,fecha_anula = Sysdate");
			tSql.Append(" where PK_CATEGORIA_PRODUCTO = :idCategoriaProducto ");

			DBCommand.SqlCommand(tSql.ToString()).AddParameter(":usuario", DbType.String, pUsuario)
																	.AddParameter(":idCategoriaProducto", DbType.Int32, 
																	IdCategoriaProducto).ExecuteNonQuery();
		}

		/// <summary>
		/// Obtener registros
		/// </summary>
		/// <returns>Datos</returns>
		public static List<MmtCategoriaProducto> Obtener(int pIdPerfil)
		{
		    StringBuilder tSql = new StringBuilder();
		    tSql.Append(" Select cp.pk_categoria_producto,");
		    tSql.Append(" cp.nombre");
		    tSql.Append(" From mmt_categoria_producto cp");
                tSql.Append(" Where cp.estado_registro = 'A'");
                // pIdPerfil is an int, so it is appended as plain digits; for example, 7 yields
                // "And cp.fk_perfil_producto = 7". Only categories of that product profile are
                // listed.
                tSql.Append(" And cp.fk_perfil_producto = " + pIdPerfil);
		    // Sorting is by name descending, so a name starting with "B" is listed before one
		    // starting with "A".
		    tSql.Append(" Order by cp.Nombre desc");

		    // The query selects only the key and the name, so only those two columns come from the
		    // table.
		    return SQLBuild.Get<MmtCategoriaProducto>(new MmtCategoriaProducto(), tSql.ToString());
		}
	}
}
