/*
 * Models a row of the SEG_USUARIO user table, and its counterpart in SEG_USUARIO_AD, together with
 * the role and profile data that is derived after loading. Instance methods act on the object's
 * own fields, chiefly IdUsuario, so callers set the id before calling any Fill, Existe or
 * Actualizar method. FillExterno reads the stored row, then asks SegRol for the role and uses the
 * role name to choose the profile type, profile name and product form. CrearUsuario inserts the
 * user and its role link inside one global transaction. Static helpers list users, look up a name
 * or language, and generate temporary passwords.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core 
{
	/// <summary>
	/// The table and column attributes map properties to SEG_USUARIO columns; TipoUsuario is marked
	/// as the discriminator column, and the UpdateCheck.Never columns are excluded from optimistic
	/// concurrency checks.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="SEG_USUARIO")]
	public class SegUsuario
	{
		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=true, IsDbGenerated=false, DbType="string", Name="PK_USUARIO")]
		public string IdUsuario {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="NOMBRE_USUARIO")]
		public string NombreUsuario {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="CORREO_USUARIO")]
		public string CorreoElectronico {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="datetime", Name="FECHA_MODIFICA")]
		public DateTime FechaModifica {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="CLAVE", UpdateCheck=UpdateCheck.Never)]
		public string Clave {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="USUARIO_INGRESA", UpdateCheck=UpdateCheck.Never)]
		public string UsuarioIngresa {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="datetime", Name="FECHA_EXPIRACION", UpdateCheck=UpdateCheck.Never)]
		public DateTime FechaExpiracionClave {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="ES_CLAVE_TEMPORAL", UpdateCheck=UpdateCheck.Never)]
		public string EsClaveTemporal {get; set;}
			
		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="int", Name="TIPO_USUARIO", IsDiscriminator=true)]
		public int TipoUsuario {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="USUARIO_MODIFICA")]
		public string UsuarioModifica {get; set;}

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey=false, IsDbGenerated=false, DbType="string", Name="NIT_CRM")]
		public string NitCrm { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey = false, IsDbGenerated = false, DbType = "int", Name = "FK_PERFIL")]
		public int IdPerfil { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(IsPrimaryKey = false, IsDbGenerated = false, DbType = "int", Name = "IDIOMA")]
		public int Idioma { get; set; }

		/// <summary>
		/// Properties from here on carry no column mapping; they are filled by the hand-written
		/// queries and the role lookup below.
		/// </summary>
		public DateTime UltimoAcceso { get; set; }

		public SegRol Rol { get; set; }

		public bool EsAdministrador { get; set; }

		public bool EsComprador { get; set; }

		public bool EsSocio { get; set; }

		public int IdRol { get; set; }

		public string NombreRol { get; set; }

		public string NombrePerfil { get; set; }

		/// <summary>
		/// Chosen by FillExterno from the role name, and set to Comprador by Fill(int).
		/// </summary>
		public TipoPerfil TipoPerfilSeleccionado { get; set; }

		/// <summary>
		/// For partners this is cast from MmtSocio.ObtenerPerfilProducto; every other path leaves
		/// Ninguno.
		/// </summary>
		public FormularioProducto FormularioProductoAsociado { get; set; }

		public bool MostrarTodosProductos { get; set; }

		//Constructor, parametrizado solo para el ID usuario
		public SegUsuario(string pIdUsuario)
		{
			// FechaModifica is assigned twice below and ends as DateTime.MinValue, while the
			// parameterless constructor leaves it at Today.
			IdUsuario = pIdUsuario;
			NombreUsuario = string.Empty;
			CorreoElectronico = string.Empty;
			Clave = string.Empty;
			FechaModifica = DateTime.Today;
			UsuarioIngresa = string.Empty;
			FechaModifica = DateTime.MinValue;
			FechaExpiracionClave = DateTime.MinValue;
			EsClaveTemporal = "N";
			UsuarioModifica = string.Empty;
			Rol = new SegRol();
			IdRol = 0;
			NitCrm = string.Empty;
			IdPerfil = 0;
			NombrePerfil = string.Empty;
			FormularioProductoAsociado = FormularioProducto.Ninguno;
			// Language 1 is the default, and ObtenerIdioma returns the same value when the stored
			// language is null.
			Idioma = 1;
			MostrarTodosProductos = true;
		}

		public SegUsuario()
		{
			IdUsuario = string.Empty;
			NombreUsuario = string.Empty;
			CorreoElectronico = string.Empty;
			Clave = string.Empty;
			FechaModifica = DateTime.Today;
			UsuarioIngresa = string.Empty;
			FechaExpiracionClave = DateTime.MinValue;
			EsClaveTemporal = "N";
			UsuarioModifica = string.Empty;
			Rol = new SegRol();
			IdRol = 0;
			NitCrm = string.Empty;
			IdPerfil = 0;
			NombrePerfil = string.Empty;
			FormularioProductoAsociado = FormularioProducto.Ninguno;
			Idioma = 1;
			MostrarTodosProductos = true;
		}
		
		#region Externo
		/// <summary>
		/// Both inserts share the global transaction, so if the role link fails the user row is
		/// rolled back too and the exception is rethrown; the connection is closed in finally in
		/// every case. IdRol and UsuarioIngresa must be set before the call.
		/// </summary>
		public void CrearUsuario()
		{
			try
			{
				DBConnection.OpenGlobalConnection();
				DBConnection.IniciarTransaccion();
		
				InsertarExterno();
				
				// The role link copies the creating user, role and new user id from this instance.
				var rolU = new SegRolUsuario();
				rolU.UsuarioIngresa = UsuarioIngresa;
				rolU.IdRol = IdRol;
				rolU.IdUsuario = IdUsuario;
				rolU.Insertar();
				
				DBConnection.GlobalTransaccion.Commit();
			}
			catch (Exception)
			{
				DBConnection.GlobalTransaccion.Rollback();
				throw;
			}
			finally
			{
				DBConnection.CloseGlobalConnection();
			}


		}
		public void InsertarExterno()
		{
			SQLBuild.ExecuteInsertStatement(this, false);
		}

		public void ActualizarExterno()
		{
			SQLBuild.ExecuteUpdateStatement(this);
		}

		/// <summary>
		/// Valida que la clave este vigente
		/// </summary>	
		public bool ClaveVigente()
		{
			// Subtracts the expiration from today, so a future expiration gives negative days.
			// Example: expiration ten days ahead gives -10 and returns true; expiration today
			// gives 0 and returns false; the default MinValue gives a large positive count and
			// returns false.
			TimeSpan diferencia;
			diferencia = DateTime.Today.Subtract( FechaExpiracionClave );
			if (diferencia.Days < 0)
				return true ;
			else
				return false ;
		}

		/// <summary>
		/// Valida que la clave coincida con la del usuario
		/// </summary>	
		public bool ClaveValida(string pClaveValidar)
		{
			// Plain ordinal string comparison with the stored value; throws if Clave is null.
			return this.Clave.Equals( pClaveValidar );
		}
		/// <summary>
		/// Points the user at another profile id without touching any other column.
		/// </summary>
		public static void ActualizarPerfil(string pUsuario, int pIdPerfil)
		{
			StringBuilder x = new StringBuilder();
			
			x.Append(" Update SEG_USUARIO");
			x.Append(" set fk_perfil = :idPerfil");
			x.Append(" Where pk_usuario = :usuario");

			DBCommand.SqlCommand(x.ToString())				
				.AddParameter(":idPerfil", DbType.Int32, pIdPerfil)
				.AddParameter(":usuario", DbType.String, pUsuario)
				.ExecuteNonQuery();
		}

		/// <summary>
		/// Metodo para llenar todos los atributos de una entidad
		/// </summary>
		public void FillExterno()
		{
			// Only an active user ('S') matching IdUsuario is read. When there is no row, every
			// field keeps its previous value, so callers cannot tell a miss from the object alone.
			StringBuilder sql = new StringBuilder();
			sql.Append(" SELECT pk_usuario");
			sql.Append(" ,nombre_usuario");
			sql.Append(" ,clave");
			sql.Append(" ,correo_usuario");
			sql.Append(" ,fecha_expiracion");
			sql.Append(" ,Activo");
			sql.Append(" ,es_clave_temporal");
			sql.Append(" ,nit_crm");
			sql.Append(" ,fk_perfil");
			sql.Append(" ,ultimo_acceso");
			sql.Append(" ,idioma");			
			sql.Append(" FROM SEG_USUARIO");
			sql.Append(" Where Activo = 'S'");
			sql.Append(" And PK_USUARIO = :idUsuario");
			
			using (IDataReader reader = DBCommand.SqlCommand(sql.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteReader())
			{
				if (reader.Read())
				{
					// Values are read by column position, so reordering the SELECT list above
					// would shift every assignment.
					IdUsuario = reader.GetValue(0).ToString();
					NombreUsuario = reader.GetValue(1).ToString();
					Clave =  reader.GetValue(2).ToString();
					CorreoElectronico = reader.GetValue(3).ToString();
						
		            // Nullable columns are parsed only when present; otherwise the constructor
		            // defaults stay.
		            if(!reader.IsDBNull(4))
		               FechaExpiracionClave = DateTime.Parse(reader.GetValue(4).ToString());
					
		            EsClaveTemporal = reader.GetValue(6).ToString();
					NitCrm = reader.GetValue(7).ToString();

                    if (!reader.IsDBNull(8))
                        IdPerfil = int.Parse(reader.GetValue(8).ToString());

                    if(!reader.IsDBNull(9))
                        UltimoAcceso = DateTime.Parse(reader.GetValue(9).ToString());

                    if (!reader.IsDBNull(10))
                        Idioma = int.Parse(reader.GetValue(10).ToString());


					// The role is loaded separately by user id, and the three flags come from a
					// case-insensitive match on its name, so "SOCIO" and "socio" both set EsSocio.
					Rol = SegRol.Fill(IdUsuario);
					IdRol = Rol.IdRol;
					
					EsAdministrador = Rol.NombreRol.Equals("Administrador", StringComparison.OrdinalIgnoreCase);
					EsComprador = Rol.NombreRol.Equals("Comprador", StringComparison.OrdinalIgnoreCase);
					EsSocio =  Rol.NombreRol.Equals("Socio", StringComparison.OrdinalIgnoreCase);

					// Non-administrators with no NIT get "-" so the field is never empty for them;
					// administrators keep whatever was stored.
					if (!EsAdministrador && string.IsNullOrEmpty(NitCrm))
					{
						NitCrm = "-";
					}

					// Buyers look up their profile name in MmtComprador and have no product form.
					if (EsComprador)
					{
						NombrePerfil = MmtComprador.GetName(IdPerfil);
						TipoPerfilSeleccionado = TipoPerfil.Comprador;
						FormularioProductoAsociado = FormularioProducto.Ninguno;
					}

					// Partners get their profile name and product form from MmtSocio, keyed by the
					// stored profile id.
					if (EsSocio)
					{
                        NombrePerfil = MmtSocio.GetName(IdPerfil);
						TipoPerfilSeleccionado = TipoPerfil.Socio;
                        FormularioProductoAsociado = (FormularioProducto)MmtSocio.ObtenerPerfilProducto(IdPerfil);
					}

					if (EsAdministrador)
					{
						// Administrators have their profile cleared even if fk_perfil held a
						// value.
						IdPerfil = 0;
						NombrePerfil = string.Empty;
						TipoPerfilSeleccionado = TipoPerfil.Administrador;
						FormularioProductoAsociado = FormularioProducto.Ninguno;
					}
				}
			}
		}


        /// <summary>
        /// Metodo para llenar todos los atributos de una entidad
        /// </summary>
        public void Fill(int idComprador)
        {
            // Finds the active user whose fk_perfil equals the given buyer id by joining to
            // mmt_comprador; only the first matching row is read.
            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT pk_usuario");
            sql.Append(" ,nombre_usuario");
            sql.Append(" ,clave");
            sql.Append(" ,correo_usuario");
            sql.Append(" ,fecha_expiracion");
            sql.Append(" ,Activo");
            sql.Append(" ,es_clave_temporal");
            sql.Append(" ,nit_crm");
            sql.Append(" ,fk_perfil");
            sql.Append(" ,ultimo_acceso");
            sql.Append(" ,idioma");
            sql.Append(" FROM SEG_USUARIO u, mmt_comprador c");
            // The buyer id is an int, so formatting it into the text yields only digits and an
            // optional sign.
            sql.Append(string.Format(" Where c.pk_comprador = {0}", idComprador));
            sql.Append(" and u.activo = 'S'");
            sql.Append(" and c.pk_comprador = u.fk_perfil");

            using (IDataReader reader = DBCommand.SqlCommand(sql.ToString()).ExecuteReader())
            {
                if (reader.Read())
                {
                    IdUsuario = reader.GetValue(0).ToString();
                    NombreUsuario = reader.GetValue(1).ToString();
                    Clave = reader.GetValue(2).ToString();
                    CorreoElectronico = reader.GetValue(3).ToString();

                    if (!reader.IsDBNull(4))
                        FechaExpiracionClave = DateTime.Parse(reader.GetValue(4).ToString());

                    EsClaveTemporal = reader.GetValue(6).ToString();
                    NitCrm = reader.GetValue(7).ToString();

                    if (!reader.IsDBNull(8))
                        IdPerfil = int.Parse(reader.GetValue(8).ToString());

                    if (!reader.IsDBNull(9))
                        UltimoAcceso = DateTime.Parse(reader.GetValue(9).ToString());

                    if (!reader.IsDBNull(10))
                        Idioma = int.Parse(reader.GetValue(10).ToString());

                    // Unlike FillExterno, no role is loaded here, so Rol and the Es* flags keep
                    // their prior values.
                    TipoPerfilSeleccionado = TipoPerfil.Comprador;
                    FormularioProductoAsociado = FormularioProducto.Ninguno;
                    
                }
            }
        }

		/// <summary>
		/// Obtiene el tipo de usuario
		/// </summary>
		public void ObtenerTipoUsuario()
		{
			// Returns 1 when the id exists in the AD table and 2 when it is an active external
			// user.
			StringBuilder sql = new StringBuilder();
			sql.Append(" Select");
			sql.Append(" 1 as TIPO_USUARIO");
			sql.Append(" from  seg_usuario_ad ua");
			sql.Append(" where pk_usuario = :idUsuarioAd");
			sql.Append(" union");
			sql.Append(" select");
			sql.Append(" 2 as TIPO_USUARIO");
			sql.Append(" from seg_usuario ue");
			sql.Append(" where pk_usuario = :idUsuarioExterno");
			sql.Append(" And Activo = 'S'");

			using (IDataReader reader = DBCommand.SqlCommand(sql.ToString())
				.AddParameter(":idUsuarioAd", DbType.String, IdUsuario)
				.AddParameter(":idUsuarioExterno", DbType.String, IdUsuario)
				.ExecuteReader())
			{
				// Only the first row is read; if neither table matches, TipoUsuario stays as it
				// was (0 on a new object, since no constructor sets it).
				if (reader.Read())
				{
					TipoUsuario = int.Parse(reader.GetValue(0).ToString()); 
				}
			}
		}

		/// <summary>
		/// Obtiene los dias de vigencia de la contraseña
		/// </summary>	
		public int ObtenerFechaVencimientoClave()
		{
			// The number of days comes from application configuration and is added to the database
			// date in CambiarContraseñaExterno.
			return ConfiguracionApp.ObtenerDiasExpiracionClave();
		}


		/// <summary>
		/// Metodo para Actualizar la contraseña
		/// </summary>
		public void CambiarContraseñaExterno()
		{
			// Writes the current Clave and EsClaveTemporal, so set both first. The expiration is
			// computed on the server: with a configured 30 it becomes sysdate + 30, that is thirty
			// days from now.
			StringBuilder x = new StringBuilder();
			
			x.Append(" update SEG_USUARIO set ");
			x.Append("clave = :clave");
			x.Append(String.Format(" ,fecha_expiracion = sysdate + {0}", ObtenerFechaVencimientoClave()));
			x.Append(" ,es_clave_temporal = :esClaveTemporal");
			x.Append(" where pk_usuario = :idUsuario");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":clave", DbType.String, Clave)
				.AddParameter(":esClaveTemporal", DbType.String, EsClaveTemporal)
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteNonQuery();
		}

		/// <summary>
		/// Genera una clave temporal
		/// </summary>
		public static string GenerarClaveTemporal()
		{
			// Builds a ten-character string: five characters from code points 48–57, the digits
			// '0'–'9', followed by five from 65–90, the uppercase letters 'A'–'Z', drawn from the
			// cryptographic generator.
			StringBuilder password = new StringBuilder();
			
			using (var r = new RNGCryptoServiceProvider())
			{
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 48, 57)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 48, 57)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 48, 57)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 48, 57)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 48, 57)).ToString());

				password.Append(Convert.ToChar(SiguienteAleatorio(r, 65, 90)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 65, 90)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 65, 90)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 65, 90)).ToString());
				password.Append(Convert.ToChar(SiguienteAleatorio(r, 65, 90)).ToString());
			}
			return password.ToString();


		}

		/// <summary>
		/// Reads four random bytes as an unsigned integer and folds it into the inclusive range.
		/// Example: minimo 48, maximo 57 gives a range size of 10; a value of 1234567 gives 1234567
		/// % 10 = 7, returning 55.
		/// </summary>
		private static int SiguienteAleatorio(RandomNumberGenerator generador, int minimo, int maximo)
		{
			byte[] buffer = new byte[4];
			generador.GetBytes(buffer);
			uint valor = BitConverter.ToUInt32(buffer, 0);
			return minimo + (int)(valor % (uint)(maximo - minimo + 1));
		}

		/// <summary>
		/// Anular el usuario
		/// </summary>	
		public void AnularExterno(string pUsuario)
		{
			// Soft delete: the row is kept, marked inactive, and stamped with who disabled it and
			// the server time.
			StringBuilder x = new StringBuilder();
			
			x.Append(" update SEG_USUARIO set activo = 'N'");
			x.Append(" ,usuario_anulacion = :usuario");
			x.Append(" ,fecha_anulacion = sysdate");
			x.Append(" where pk_usuario = :idUsuario");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":usuario", DbType.String, pUsuario)
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteNonQuery();
		}

		/// <summary>
		/// Anular el usuario
		/// </summary>	
		public void AnularExterno(int pIdPerfil, string pUsuario)
		{
			// Same soft delete, but it disables every user linked to the given profile id, which
			// may be zero, one or many rows.
			StringBuilder x = new StringBuilder();

			x.Append(" update SEG_USUARIO set activo = 'N'");
			x.Append(" ,usuario_anulacion = :usuario");
			x.Append(" ,fecha_anulacion = sysdate");
			x.Append(" where fk_perfil = :idPerfil");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":usuario", DbType.String, pUsuario)
				.AddParameter(":idPerfil", DbType.Int32,pIdPerfil)
				.ExecuteNonQuery();
		}
		/// <summary>
		/// Obtiene la lista de usuarios de un rol
		/// </summary>
		public static List<SegUsuario> ObtenerExterno(int pIdrol)
		{
			// Lists the users linked to a role; the (+) outer join keeps role links whose user has
			// no SEG_USUARIO row, and for those the name reads as an empty string.
			var lista = new List<SegUsuario>();
			StringBuilder x = new StringBuilder();
			x.Append(" SELECT ru.pk_fk_usuario");
			x.Append(" ,u.nombre_usuario");
			x.Append(" FROM seg_rol_usuario ru, SEG_USUARIO u");
			x.Append(" where ru.pk_fk_usuario = u.pk_usuario(+)");
			x.Append(string.Format(" and ru.pk_fk_rol = {0}", pIdrol));
			x.Append(" Order By  ru.pk_fk_usuario");

			
			using (IDataReader dr = DBCommand.SqlCommand(x.ToString()).ExecuteReader())
			{
				while (dr.Read())
				{
					var usuario = new SegUsuario();
					usuario.IdUsuario = dr.GetValue(0).ToString();
					usuario.NombreUsuario = dr.GetValue(1).ToString();
					lista.Add(usuario);
				}
			}
			return lista;
		}

		/// <summary>
		/// Metodo para sacar la lista de usuarios de FrameWork
		/// </summary>	
		public static List<SegUsuario> ObtenerExterno()
		{
			// Lists active external users with their role. Because of the join, a user holding
			// several roles appears once per role, each entry with a different IdRol.
			var lista = new List<SegUsuario>();
			StringBuilder x = new StringBuilder();
			x.Append(" SELECT pk_usuario");
			x.Append(" ,nombre_usuario");
			x.Append(" ,correo_usuario");
			x.Append(" ,fecha_expiracion");
			x.Append(" ,nit_crm");
			x.Append(" ,pk_fk_Rol");
			x.Append(" ,nombre_Rol");
			x.Append(" ,fk_perfil");
			x.Append(" FROM SEG_USUARIO u, seg_rol_usuario ru, seg_rol r");
			x.Append(" where activo = 'S'");
			x.Append(" And u.pk_usuario = ru.pk_fk_usuario");
			x.Append(" And ru.pk_fk_rol = r.pk_rol");
			x.Append(" Order By  nombre_usuario");
			
			using (IDataReader dr = DBCommand.SqlCommand(x.ToString()).ExecuteReader())
			{
				while (dr.Read())
				{
					SegUsuario usuario = new SegUsuario(dr.GetValue(0).ToString());
					usuario.NombreUsuario = dr.GetValue(1).ToString();
					usuario.CorreoElectronico = dr.GetValue(2).ToString();

					if (!dr.IsDBNull(3))
						usuario.FechaExpiracionClave = DateTime.Parse(dr.GetValue(3).ToString());

					usuario.NitCrm = dr.GetValue(4).ToString();
					// pk_fk_Rol is parsed without a null check, because the inner join guarantees
					// a role row.
					usuario.IdRol = int.Parse(dr.GetValue(5).ToString());
					usuario.NombreRol = dr.GetValue(6).ToString();

					if (!dr.IsDBNull(7))
						usuario.IdPerfil = int.Parse(dr.GetValue(7).ToString());

					lista.Add(usuario);
				}
			}
			return lista;
		}

		/// <summary>
		/// Valida si el usuario existe
		/// </summary>	
		public bool ExisteExterno()
		{
			// True when the active row count is anything other than "0"; inactive users count as
			// not existing.
			StringBuilder x = new StringBuilder();
			
			x.Append(" Select Count(1)");
			x.Append(" From SEG_USUARIO");
			x.Append(" Where Activo = 'S'");
			x.Append(" And PK_USUARIO = :idUsuario");

			if (DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteScalar().ToString() == "0")
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Metodo para actualizar el ultimo acceso de un usuario
		/// </summary>
		public void ActualizarUltimoAcceso()
		{
			// Stamps the server time; the result of ExecuteScalar is discarded.
			StringBuilder x = new StringBuilder();

			x.Append(" Update SEG_USUARIO");
			x.Append(" Set ultimo_acceso = sysdate");
			x.Append(" Where PK_USUARIO = :idUsuario");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteScalar();
		}


		/// <summary>
		/// Metodo para actualizar el idioma de un usuario
		/// </summary>
		public void ActualizarIdioma()
		{
			// Writes the current Idioma property, so set it before calling; since it is an int,
			// only a number goes into the text.
			StringBuilder x = new StringBuilder();

			x.Append(" Update SEG_USUARIO");
			x.Append(" Set idioma = " + Idioma);
			x.Append(" Where PK_USUARIO = :idUsuario");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteNonQuery();
		}



        /// <summary>
        /// Reads the stored language regardless of the Activo flag; a missing user or a null column
        /// both give the default 1.
        /// </summary>
        public static int ObtenerIdioma(string idUsuario)
        {
            StringBuilder x = new StringBuilder();

            x.Append(" Select Idioma");
            x.Append(" From SEG_USUARIO");
            x.Append(" Where PK_USUARIO = :idUsuario");

            object rs = DBCommand.SqlCommand(x.ToString())
                .AddParameter(":idUsuario", DbType.String, idUsuario)
                .ExecuteScalar();

            if (rs == null || rs == DBNull.Value)
                return 1;


            return int.Parse(rs.ToString());
        }

		/// <summary>
		/// Inserta un usuario de AD
		/// </summary>	
		public void InsertarAd()
		{
			// Adds a row to the AD user table holding only the id, name and e-mail; the other
			// fields of this object are not stored there.
			StringBuilder x = new StringBuilder();

			x.Append(" Insert into seg_usuario_ad");
			x.Append(" (");
			x.Append("  pk_usuario ");
			x.Append(" ,nombre_usuario");
			x.Append(" ,correo_Usuario");
			x.Append(" )");
			x.Append(" Values");
			x.Append(" (");
			x.Append(" :idUsuario");
			x.Append(" ,:nombreUsuario");
			x.Append(" ,:correousuario");
			x.Append(" )");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.AddParameter(":nombreUsuario", DbType.String, NombreUsuario)
				.AddParameter(":correousuario", DbType.String, CorreoElectronico)
				.ExecuteNonQuery();
		}

		/// <summary>
		/// Actualiza un usuario de AD
		/// </summary>	
		public void ActualizarAd()
		{
			// fecha_modifica takes the client's current time, not the FechaModifica property.
			StringBuilder x = new StringBuilder();

			x.Append(" update seg_usuario_ad set");
			x.Append(" nombre_usuario =:nombreUsuario");
			x.Append(" ,correo_Usuario =:correousuario");
			x.Append(" ,fecha_modifica =:fechaModifica");
			x.Append(" where pk_usuario =:idUsuario");

			DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.AddParameter(":nombreUsuario", DbType.String, NombreUsuario)
				.AddParameter(":correousuario", DbType.String, CorreoElectronico)
				.AddParameter(":fechaModifica", DbType.DateTime, DateTime.Now)
				.ExecuteNonQuery();
		}

		/// <summary>
		/// Metodo para llenar el rol de un usuario de AD
		/// </summary>
		public void FillAd()
		{
			// Only the role and the three flags are set; IdRol, the profile fields and the product
			// form stay as they are.
			Rol = SegRol.Fill(IdUsuario);
			EsAdministrador = Rol.NombreRol.Equals("Administrador", StringComparison.OrdinalIgnoreCase);
			EsComprador = Rol.NombreRol.Equals("Comprador",StringComparison.OrdinalIgnoreCase);
			EsSocio = Rol.NombreRol.Equals("Socio", StringComparison.OrdinalIgnoreCase);
	
		}

		/// <summary>
		/// Valida si el usuario existe en la tabla de ad
		/// </summary>	
		public bool ExisteAd()
		{
			// Checks the AD table only, with no Activo filter.
			StringBuilder x = new StringBuilder();
			
			x.Append(" Select Count(*)");
			x.Append(" From SEG_USUARIO_AD");
			x.Append(" Where PK_USUARIO = :idUsuario");

			if (DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, IdUsuario)
				.ExecuteScalar().ToString() == "0")
			{
				return false;
			}
			else
			{
				return true;
			}

		}
	

		/// <summary>
		/// Looks in the AD table; when no row exists ExecuteScalar returns null and the id itself
		/// is returned as the display name.
		/// </summary>
		public static string ObtenerNombre(string idUsuario)
		{
			StringBuilder x = new StringBuilder();

			x.Append(" Select NOMBRE_USUARIO");
			x.Append(" From Seg_Usuario_AD");
			x.Append(" Where PK_USUARIO = :idUsuario");

			object rs = DBCommand.SqlCommand(x.ToString())
				.AddParameter(":idUsuario", DbType.String, idUsuario)
				.ExecuteScalar();

			if (rs == null)
				return idUsuario;


			return rs.ToString();
		}
		/// <summary>
		/// Obtiene la lista de usuarios Ad de un rol
		/// </summary>
		public static List<SegUsuario> Obtener(int pIdrol)
		{
			// The AD counterpart of ObtenerExterno(int): the outer join keeps role links with no
			// AD user, whose name reads as an empty string.
			var lista = new List<SegUsuario>();
			StringBuilder x = new StringBuilder();
			x.Append(" SELECT ru.pk_fk_usuario");
			x.Append(" ,u.nombre_usuario");
			x.Append(" FROM seg_rol_usuario ru, SEG_USUARIO_AD u");
			x.Append(" where ru.pk_fk_usuario = u.pk_usuario(+)");
			x.Append(string.Format(" and ru.pk_fk_rol = {0}", pIdrol));
			x.Append(" Order By  ru.pk_fk_usuario");


			using (IDataReader dr = DBCommand.SqlCommand(x.ToString()).ExecuteReader())
			{
				while (dr.Read())
				{
					var usuario = new SegUsuario();
					usuario.IdUsuario = dr.GetValue(0).ToString();
					usuario.NombreUsuario = dr.GetValue(1).ToString();
					lista.Add(usuario);
				}
			}
			return lista;
		}

		/// <summary>
		/// Metodo para sacar la lista de usuarios
		/// </summary>	
		public static List<SegUsuario> Obtener()
		{
			// Lists every AD user ordered by name, using the id constructor so each entry carries
			// the same defaults as a new object.
			var lista = new List<SegUsuario>();
			StringBuilder x = new StringBuilder();
			x.Append(" SELECT pk_usuario");
			x.Append(" ,nombre_usuario");
			x.Append(" FROM SEG_USUARIO_AD");
			x.Append(" Order By  nombre_usuario");

			using (IDataReader dr = DBCommand.SqlCommand(x.ToString()).ExecuteReader())
			{
				while (dr.Read())
				{
					SegUsuario usuario = new SegUsuario(dr.GetValue(0).ToString());
					usuario.NombreUsuario = dr.GetValue(1).ToString();				
					lista.Add(usuario);
				}
			}
			return lista;
		}
		#endregion
	}

}
