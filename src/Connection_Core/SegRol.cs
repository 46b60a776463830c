/*
 * Maps the SEG_ROL table to a role entity. Insert, update and delete each hand the current
 * instance to SQLBuild. Two static reads return either all roles or the role joined to a given
 * user through SEG_ROL_USUARIO. The constructor resets every property before any of these calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Text;
using SIE.Tools;

namespace Connecting.Core 
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="SEG_ROL")]
	public class SegRol 
	{

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey = true, IsDbGenerated=false, DbType="int", Name="PK_ROL")]
		public int IdRol {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="DateTime", Name="FECHA_INGRESA")]
		public DateTime FechaIngresa {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="NOMBRE_ROL")]
		public string NombreRol {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="USUARIO_INGRESA", UpdateCheck=UpdateCheck.Never)]
		public string UsuarioIngresa {get; set;}

		/// <summary>
		/// Gives the string columns empty values and the date DateTime.MinValue, so a freshly built
		/// instance holds no nulls.
		/// </summary>
		private void Inicializa() 
		{
			IdRol = 0;
			FechaIngresa = DateTime.MinValue;
			NombreRol = "";
			UsuarioIngresa = "";
		}

		public SegRol() 
		{
			Inicializa();
		}

		public void Insertar() 
		{
			SQLBuild.ExecuteInsertStatement( this , true);
		}

		public void Actualizar() 
		{
			SQLBuild.ExecuteUpdateStatement(this);
		}

		public void Borrar() 
		{
			SQLBuild.ExecuteDeleteStatement( this);
		}

		public static List<SegRol> Obtener()
		{			  
			SegRol segRol;
			segRol = new SegRol();	  			
			
			// The blank instance sets no filter values, and the result is whatever list
			// SQLBuild.Get returns for the type.
			return SQLBuild.Get<SegRol>( segRol );
		}

		public static SegRol Fill(string pUsuario)
		{
			StringBuilder x = new StringBuilder();
			
			// Only the key and the name are selected, reached by joining each user-role link to
			// its role.
			x.Append(" SELECT pk_rol, nombre_rol");
			x.Append(" FROM seg_rol_usuario INNER JOIN seg_rol");
			x.Append(" ON pk_rol = pk_fk_rol");
			// Null becomes an empty string and single quotes are doubled before the user id is
			// placed inside the literal, so O'Neil is written as 'O''Neil'.
			x.Append(string.Format(" WHERE pk_fk_usuario = '{0}'", (pUsuario ?? string.Empty).Replace("'", "''")));

			// The join can match several rows when a user holds several roles, yet GetSingle is
			// asked for just one SegRol.
			return SQLBuild.GetSingle<SegRol>( new SegRol(), x.ToString());
		}
	}

}
