/*
 * Maps the SEG_ROL_USUARIO link table, where each row pairs a role key with a user key, and both
 * columns form the primary key. Insert, update and delete of a single link go through SQLBuild
 * with the current instance. The two bulk deletes build parameterized DELETE statements and run
 * them through DBCommand: one is keyed by a user id passed in, the other by this instance's IdRol.
 * The static read returns every link sorted by user id.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Text;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core 
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="SEG_ROL_USUARIO")]
	public class SegRolUsuario 
	{

		/// <summary>
		/// Together with IdUsuario this forms the composite key, so there is one row for each role
		/// assigned to a user.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=true, IsDbGenerated=false, DbType="int", Name="PK_FK_ROL")]
		public int IdRol {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=true, IsDbGenerated=false, DbType="string", Name="PK_FK_USUARIO")]
		public string IdUsuario {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="USUARIO_INGRESA", UpdateCheck=UpdateCheck.Never)]
		public string UsuarioIngresa {get; set;}

		private void Inicializa() 
		{
			IdRol = 0;  
			IdUsuario = "";
			UsuarioIngresa = "";
		}

		public SegRolUsuario() 
		{
			Inicializa(); 
		}

		public void Insertar() 
		{
			SQLBuild.ExecuteInsertStatement( this);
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
		/// Removes every role link of the given user, whatever this instance holds. The id is bound
		/// as a string parameter rather than spliced into the SQL.
		/// </summary>
		public void Borrar(string pUsuario)
		{
			StringBuilder x = new StringBuilder(" Delete ");
			x.Append(" from SEG_ROL_USUARIO");
			x.Append(" where pk_fk_usuario = :idUsuario");
			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, pUsuario)
				.ExecuteNonQuery();
		}

		/// <summary>
		/// Removes every link for the role in IdRol, so IdRol must be set first. Left at its
		/// default of 0, the statement targets links with pk_fk_rol = 0.
		/// </summary>
		public void BorrarTodosXRol()
		{
			StringBuilder x = new StringBuilder(" Delete ");
			x.Append(" from SEG_ROL_USUARIO");
			x.Append(" where pk_fk_rol = :idRol");
			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idRol", DbType.Int32, IdRol)
				.ExecuteNonQuery();
		}

		
		public static List<SegRolUsuario> Obtener()
		{			  
			SegRolUsuario segRolUsuario;
			segRolUsuario = new SegRolUsuario();	  			
			// Sorting happens in memory after retrieval, using the default string comparison on
			// IdUsuario.
			return SQLBuild.Get<SegRolUsuario>( segRolUsuario ).OrderBy(p => p.IdUsuario).ToList();
		}
	}

}
