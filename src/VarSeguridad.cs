/*
 * Represents a user account in SEG_USUARIO and the queries around it: loading an account, checking
 * an id and key pair, looking up a display name, listing users by role or all active users, and
 * cancelling an account. Insertar and Actualizar go through SQLBuild by way of the Column
 * attributes. The other methods send SQL through DBCommand, with bind parameters everywhere except
 * the role list, which puts the role number straight into the text. The state column
 * NOMBRE_ESTADO, held in IdEstado, starts as 'A' in both constructors, is required to be 'A' by
 * the full list, and is set to 'B' by Anular.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Text;
using SIE.DataAccess;
using SIE.Tools;

namespace Connecting.Core
{
    [Table(Name = "SEG_USUARIO")]
    public class SegUsuarioExterno
    {
        #region atributos
        [Column(Name = "PK_USUARIO", DbType = "string", IsDbGenerated = false, IsPrimaryKey = true)]
        public string IdUsuario {  get; set; }

        [Column(Name = "NOMBRE_USUARIO", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string NombreUsuario{ get; set; }

        [Column(Name = "CORREO_USUARIO",DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string CorreoElectronico{ get; set; }

        [Column(Name = "CLAVE",DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string Clave{ get; set; }

        [Column(Name = "USUARIO_INGRESA", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false, IsDiscriminator = true)]
        public string UsuarioIngresa { get; set; }

        [Column(Name = "USUARIO_MODIFICA", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string UsuarioModifica { get; set; }        
        
        [Column(Name = "FECHA_MODIFICA", DbType = "datetime", IsDbGenerated = false, IsPrimaryKey = false)]
        public DateTime FechaModifica { get; set; }        

        [Column(Name = "USUARIO_ANULACION", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string UsuarioAnulacion { get; set; }       
        
        [Column(Name = "FECHA_ANULACION", DbType = "datetime", IsDbGenerated = false, IsPrimaryKey = false)]
        public DateTime FechaAnulacion { get; set; }

        [Column(Name = "FECHA_EXPIRACION_CLAVE", DbType = "datetime", IsDbGenerated = false, IsPrimaryKey = false)]
        public DateTime FechaExpiracionClave { get; set; }

        /// <summary>
        /// Holds the account state code. This class writes 'A' for active and 'B' for cancelled.
        /// </summary>
        [Column(Name = "NOMBRE_ESTADO", DbType = "string", IsDbGenerated = false, IsPrimaryKey = false)]
        public string IdEstado { get; set; }

        /// <summary>
        /// This property has no Column attribute, so it is not a mapped column. It returns the same
        /// application-relative image path for every user, and "~/" resolves from the web
        /// application root.
        /// </summary>
        public string UserImage {
            get { return "~/IMG/user login.png"; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Sets only the key and leaves defaults elsewhere. That is enough for Fill and Existe,
        /// which look the account up by IdUsuario, and for the full list, which fills the remaining
        /// fields itself.
        /// </summary>
        public SegUsuarioExterno(string pIdUsuario)
        {
            IdUsuario = pIdUsuario;
            NombreUsuario = string.Empty;
            CorreoElectronico = string.Empty;
            Clave = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
            FechaExpiracionClave = DateTime.MinValue;
            IdEstado = "A";
        }

        public SegUsuarioExterno()
        {
            IdUsuario = string.Empty;
            NombreUsuario = string.Empty;
            CorreoElectronico = string.Empty;
            Clave = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
            FechaExpiracionClave = DateTime.MinValue;
            IdEstado = "A";
        }
        #endregion

        #region comportamiento
        /// <summary>
        /// Loads the account named by IdUsuario, overwriting the id, name, key, email, expiry and
        /// state with the stored values. When no row matches, the object is left as it was.
        /// </summary>
        public void Fill()
        {
            var sb = new StringBuilder();
            sb.Append(" SELECT pk_usuario");
            sb.Append(" ,nombre_usuario");
            sb.Append(" ,clave");
            sb.Append(" ,correo_usuario");
            sb.Append(" ,fecha_expiracion_clave");
            sb.Append(" ,NOMBRE_ESTADO");
            sb.Append(" FROM SEG_USUARIO");
            sb.Append(" Where PK_USUARIO = :id");
            using (var r = DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":id", DbType.String, IdUsuario)
                .ExecuteReader())
            {
                if (r.Read())
                {
                    IdUsuario = r.GetValue(0).ToString();
                    NombreUsuario = r.GetValue(1).ToString();
                    Clave = r.GetValue(2).ToString();
                    CorreoElectronico = r.GetValue(3).ToString();
                    // The expiry is parsed only when it is not NULL, because DBNull converts to an
                    // empty string and DateTime.Parse would throw on that. A NULL expiry leaves
                    // the previous value, which is MinValue on a new instance.
                    if (!r.IsDBNull(4))
                    {
                        FechaExpiracionClave = DateTime.Parse(r.GetValue(4).ToString());
                    }
                    IdEstado = r.GetValue(5).ToString();
                }
            }
        }

        /// <summary>
        /// IdUsuario and Clave must both be set first. The count of rows matching both is compared
        /// as text with "0". On a match, Fill reloads the whole account, including the stored
        /// Clave, and the method returns true. With no match, the method returns false and the
        /// object is not changed.
        /// </summary>
        public bool Existe()
        {
            var sb = new StringBuilder();
            sb.Append(" Select Count(*)");
            sb.Append(" From SEG_USUARIO");
            sb.Append(" Where PK_USUARIO = :id");
            sb.Append(" and clave = :clave ");
            if (DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":id", DbType.String, IdUsuario)
                .AddParameter(":clave", DbType.String, Clave)
                .ExecuteScalar().ToString() == "0")
            {
                return false;
            }
            Fill();
            return true;
        }

        /// <summary>
        /// Returns the stored user name, or the given id itself when the scalar comes back null.
        /// This gives callers a display value even for an id with no account.
        /// </summary>
        public static string ObtenerNombre(string idUsuario)
        {
            var sb = new StringBuilder();
            sb.Append(" Select NOMBRE_USUARIO");
            sb.Append(" From Seg_Usuario");
            sb.Append(" Where PK_USUARIO = :id");
            var result = DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":id", DbType.String, idUsuario)
                .ExecuteScalar();
            if (result == null)
            {
                return idUsuario;
            }
            return result.ToString();
        }

        /// <summary>
        /// The false flag goes to SQLBuild as given, unlike the true that SocioCorporacion.Insertar
        /// passes.
        /// </summary>
        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, false);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        /// <summary>
        /// Lists the users assigned to a role, ordered by user id. The Oracle (+) outer join keeps
        /// a role member with no SEG_USUARIO row, and that member gets an empty name. Each object
        /// comes from the parameterless constructor with only the id and name set.
        /// </summary>
        public static List<SegUsuarioExterno> Obtener(int pIdrol)
        {
            var result = new List<SegUsuarioExterno>();
            var sb = new StringBuilder();
            sb.Append(" SELECT ru.pk_fk_usuario");
            sb.Append(" ,u.nombre_usuario");
            sb.Append(" FROM seg_rol_usuario ru, SEG_USUARIO u");
            sb.Append(" where ru.pk_fk_usuario = u.pk_usuario(+)");
            sb.Append(string.Format(" and ru.pk_fk_rol = {0}", pIdrol));
            sb.Append(" Order By  ru.pk_fk_usuario");
            using (var r = DBCommand.SqlCommand(sb.ToString()).ExecuteReader())
            {
                while (r.Read())
                {
                    var usuario = new SegUsuarioExterno();
                    usuario.IdUsuario = r.GetValue(0).ToString();
                    usuario.NombreUsuario = r.GetValue(1).ToString();
                    result.Add(usuario);
                }
            }
            return result;
        }

        /// <summary>
        /// Lists only active accounts ('A'), ordered by name. Each is filled like Fill does,
        /// including the NULL check on the expiry date. Audit columns keep the constructor
        /// defaults.
        /// </summary>
        public static List<SegUsuarioExterno> Obtener()
        {
            var result = new List<SegUsuarioExterno>();
            var sb = new StringBuilder();
            sb.Append(" SELECT pk_usuario");
            sb.Append(" ,nombre_usuario");
            sb.Append(" ,clave");
            sb.Append(" ,correo_usuario");
            sb.Append(" ,fecha_expiracion_clave");
            sb.Append(" ,NOMBRE_ESTADO");
            sb.Append(" FROM SEG_USUARIO");
            sb.Append(" where nombre_estado = 'A'");
            sb.Append(" Order By  nombre_usuario");
            using (var r = DBCommand.SqlCommand(sb.ToString()).ExecuteReader())
            {
                while (r.Read())
                {
                    var usuario = new SegUsuarioExterno(r.GetValue(0).ToString());
                    usuario.NombreUsuario = r.GetValue(1).ToString();
                    usuario.Clave = r.GetValue(2).ToString();
                    usuario.CorreoElectronico = r.GetValue(3).ToString();
                    if (!r.IsDBNull(4))
                    {
                        usuario.FechaExpiracionClave = DateTime.Parse(r.GetValue(4).ToString());
                    }
                    usuario.IdEstado = r.GetValue(5).ToString();
                    result.Add(usuario);
                }
            }
            return result;
        }


        /// <summary>
        /// Cancels the account named by IdUsuario without deleting it. It sets the state to 'B' and
        /// records pUsuario with sysdate, so the full list stops returning the account while Fill
        /// and Existe still find it.
        /// </summary>
        public void Anular(string pUsuario)
        {
            var sb = new StringBuilder();
            sb.Append(" update SEG_USUARIO set nombre_estado = 'B'");
            sb.Append(" ,usuario_anulacion = :usuario");
            sb.Append(" ,fecha_anulacion = sysdate");
            sb.Append(" where pk_usuario = :id");
            DBCommand.SqlCommand(sb.ToString())
                .AddParameter(":usuario", DbType.String, pUsuario)
                .AddParameter(":id", DbType.String, IdUsuario)
                .ExecuteNonQuery();

        }
        #endregion
    }
}
