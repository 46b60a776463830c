/*
 * Represents a buyer profile row and gathers the operations on it: reading one profile with its
 * country name, listing profiles with status and membership names, creating a profile with its
 * user and roles in one transaction, and moving its status forward. Keys come from a database
 * sequence through ObtenerNumeroComprador, which Insertar calls before handing the object to
 * SQLBuild, so IdComprador is known in time for Crear to pass it to the new user. Aprobado and
 * Finalizado update the row and then record a MmtNota tied to the profile. Queries skip rows whose
 * estado is 'N'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;
using System.Data.Common;

namespace Connecting.Core
{
    /// <summary>
    ///     Descripci󠀨n:
    ///         Table Name: mmt_comprador 
    ///     Fecha de la Clase:
    ///         14/03/2013 10:47:52
    /// </summary>
    [Table(Name = "MMT_COMPRADOR")]
    public class MmtComprador
    {
        #region "Propiedades"

        /// <summary>
        ///     Propiedades para la tabla mmt_comprador
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "NUMERO_CENTROS_DISTRIBUCION", IsDbGenerated = false, DbType = "int")]
        public int NumeroCentrosDistribucion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FORMA_IMPORTACION", IsDbGenerated = false, DbType = "string")]
        public string FormaImportacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "OTRA_ACTIVIDAD_COMERCIAL", IsDbGenerated = false, DbType = "string")]
        public string OtraActividadComercial { get; set; }

        [Column(IsPrimaryKey = false, Name = "OTRA_FORMA_PAGO", IsDbGenerated = false, DbType = "string")]
        public string OtraFormaPago { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PAIS", IsDbGenerated = false, DbType = "string")]
        public string IdPais { get; set; }

        [Column(IsPrimaryKey = false, Name = "PARTICIPACION_FERIA", IsDbGenerated = false, DbType = "string")]
        public string ParticipacionFeria { get; set; }

        [Column(IsPrimaryKey = false, Name = "IMPORTA_PRODUCTOS", IsDbGenerated = false, DbType = "string")]
        public string ImportaProductos { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE_EMPRESA", IsDbGenerated = false, DbType = "string")]
        public string NombreComercial { get; set; }

        [Column(IsPrimaryKey = false, Name = "DIRECCION", IsDbGenerated = false, DbType = "string")]
        public string Direccion { get; set; }

        [Column(IsPrimaryKey = false, Name = "PAGINA_WEB", IsDbGenerated = false, DbType = "string")]
        public string PaginaWeb { get; set; }

        [Column(IsPrimaryKey = false, Name = "NUMERO_TELEFONO", IsDbGenerated = false, DbType = "string")]
        public string NumeroTelefono { get; set; }

        [Column(IsPrimaryKey = false, Name = "ANIO_FUNDACION", IsDbGenerated = false, DbType = "int")]
        public int AnioFundacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "OTROS_CERTIFICACION", IsDbGenerated = false, DbType = "string")]
        public string OtrosCertificacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "IMPORTA_PRODUCTOS_CA", IsDbGenerated = false, DbType = "string")]
        public string ImportaProductosCa { get; set; }

        /// <summary>
        /// Nit and UsuarioIngresa are the two columns of this class marked UpdateCheck.Never.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NIT", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string Nit { get; set; }

        [Column(IsPrimaryKey = false, Name = "AVANCE_INGRESO", IsDbGenerated = false, DbType = "int")]
        public int AvanceIngreso { get; set; }

        /// <summary>
        /// Has no Column attribute. Fill stores the raw estado code here, Obtener stores the status
        /// name from mmt_estado, and Aprobado and Finalizado write it through their own SQL.
        /// </summary>
        public string Estado { get; set; }

        /// <summary>
        /// Not mapped; Fill sets it from the description of the joined mmt_pais row.
        /// </summary>
        public string NombrePais { get; set; }

        /// <summary>
        /// Not mapped; only Obtener sets it, from the outer-joined membership, and it stays empty
        /// when the profile has none.
        /// </summary>
        public string NombreMembresia { get; set; }

        #endregion

        #region "Inicializar"

        /// <summary>
        /// Starts a new buyer with code defaults rather than blanks: FormaImportacion "D" and the
        /// three yes/no flags "N". Obtener builds its objects through this constructor, so any
        /// property it does not read keeps these values.
        /// </summary>
        private void Inicializa()
        {
            IdComprador = 0;
            NumeroCentrosDistribucion = 0;
            FormaImportacion = "D";
            OtraActividadComercial = string.Empty;
            OtraFormaPago = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            IdPais = string.Empty;
            ImportaProductos = "N";
            ParticipacionFeria = "N";
            NombreComercial = string.Empty;
            Direccion = string.Empty;
            PaginaWeb = string.Empty;
            NumeroTelefono = string.Empty;
            AnioFundacion = 0;
            OtrosCertificacion = string.Empty;
            ImportaProductosCa = "N";
            AvanceIngreso = 0;
        }

        #endregion 

        public MmtComprador()
        {
            Inicializa();
        }

        #region "Queries"

        public void Fill()
        {
            // Loads the profile whose key is already in IdComprador. A profile with estado 'N', or
            // one whose fk_pais has no match in mmt_pais, returns no row, and then every property
            // keeps its current value.
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append("  Select");
            lSQLQuery.Append(" s.pk_comprador,");
            lSQLQuery.Append(" s.numero_centros_distribucion,");
            lSQLQuery.Append(" s.forma_importacion, ");
            lSQLQuery.Append(" s.otra_actividad_comercial,");
            lSQLQuery.Append(" s.otra_forma_pago,");
            lSQLQuery.Append(" s.fk_pais,");
            lSQLQuery.Append(" s.usuario_ingresa,");
            lSQLQuery.Append(" s.participacion_feria,");
            lSQLQuery.Append(" s.importa_productos,");
            lSQLQuery.Append(" s.nombre_empresa,");
            lSQLQuery.Append(" s.direccion,");
            lSQLQuery.Append(" s.pagina_web,");
            lSQLQuery.Append(" s.numero_telefono,");
            lSQLQuery.Append(" s.anio_fundacion,");
            lSQLQuery.Append(" s.importa_productos_ca,");
            lSQLQuery.Append(" s.otros_certificacion,");
            lSQLQuery.Append(" s.estado,");
            lSQLQuery.Append(" s.avance_ingreso,");
            lSQLQuery.Append(" p.descripcion");
            lSQLQuery.Append(" from mmt_comprador s, mmt_pais p");
            lSQLQuery.Append(String.Format(" where s.pk_comprador = {0}", IdComprador));
            lSQLQuery.Append(" And s.estado <> 'N'");
            lSQLQuery.Append(" And s.fk_pais = p.pais");

            // Reader positions follow the order of the select list, so adding or moving a column
            // means shifting every index after it.
            using (IDataReader reader = DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteReader())
            {
                if (reader.Read())
                {
                    // Numeric columns go through ToString and Int32.Parse, and a database null
                    // would become an empty string and a FormatException. The IsDBNull checks
                    // below avoid that and leave the default 0 or empty value in place.
                    IdComprador = Int32.Parse(reader.GetValue(0).ToString());
                    if (!reader.IsDBNull(1))
                    {
                        NumeroCentrosDistribucion = Int32.Parse(reader.GetValue(1).ToString());
                    }
                    FormaImportacion = reader.GetValue(2).ToString();
                    OtraActividadComercial = reader.GetValue(3).ToString();
                    OtraFormaPago = reader.GetValue(4).ToString();
                    if (!reader.IsDBNull(5))
                    {
                        IdPais = reader.GetValue(5).ToString();
                    }
                    UsuarioIngresa = reader.GetValue(6).ToString();
                    ParticipacionFeria = reader.GetValue(7).ToString();
                    ImportaProductos = reader.GetValue(8).ToString();
                    NombreComercial = reader.GetValue(9).ToString();
                    Direccion = reader.GetValue(10).ToString();
                    PaginaWeb = reader.GetValue(11).ToString();
                    NumeroTelefono = reader.GetValue(12).ToString();
                    if (!reader.IsDBNull(13))
                    {
                        AnioFundacion = Int32.Parse(reader.GetValue(13).ToString());
                    }
                    ImportaProductosCa = reader.GetValue(14).ToString();
                    OtrosCertificacion = reader.GetValue(15).ToString();
                    // Holds the raw estado code, whereas Obtener puts the status name into the
                    // same property.
                    Estado = reader.GetValue(16).ToString();
                    // This column is read without a null check, so a null avance_ingreso makes
                    // Int32.Parse throw.
                    AvanceIngreso = Int32.Parse(reader.GetValue(17).ToString());
                    NombrePais = reader.GetValue(18).ToString();

                }
            }
        }

        #endregion

        #region "Metodos Insert, Update, Delete"

        public void Insertar()
        {
            // The key must come from the sequence before the insert, because SQLBuild receives the
            // object with IdComprador already set. Inside Crear this runs within the open
            // transaction, but a rollback does not return the sequence value, so keys can have
            // gaps.
            IdComprador = ObtenerNumeroComprador();
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this, false);
        }

        /// <summary>
        /// Metodo que actualiza en la base de datos
        /// </summary>
        public void Actualizar()
        {
            SIE.Tools.SQLBuild.ExecuteUpdateStatement(this);
        }

        public void Borrar()
        {
            SIE.Tools.SQLBuild.ExecuteDeleteStatement(this);
        }


        #endregion

        /// <summary>
        /// A pIdPerfil of 0 lists every profile whose estado is not 'N'. Any other value narrows
        /// the list to that key; for example, 15 yields at most one row. The newest entries come
        /// first.
        /// </summary>
        public static List<MmtComprador> Obtener(int pIdPerfil)
        {
            List<MmtComprador> lCompradorCol = new List<MmtComprador>();
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append("  Select");
            lSQLQuery.Append(" c.pk_comprador,");
            lSQLQuery.Append(" c.nombre_empresa,");
            lSQLQuery.Append(" c.direccion,");
            lSQLQuery.Append(" c.pagina_web,");
            lSQLQuery.Append(" c.numero_telefono,");
            lSQLQuery.Append(" c.anio_fundacion,");
            lSQLQuery.Append(" e.nombre_estado,");
            lSQLQuery.Append(" m.nombre_membresia");
            lSQLQuery.Append(" from mmt_comprador c, mmt_estado e, mmt_membresia m");
            lSQLQuery.Append(" Where c.estado <> 'N'");
            if (pIdPerfil != 0)
            {
                lSQLQuery.Append(String.Format(" And pk_comprador = {0}", pIdPerfil));
            }
            lSQLQuery.Append(" And c.estado = e.estado");
            // This is an Oracle outer join, so a profile without a membership still appears, with
            // an empty NombreMembresia. The plain join to mmt_estado drops any profile whose
            // estado has no row there.
            lSQLQuery.Append(" And c.fk_membresia = m.id_membresia(+)");
            lSQLQuery.Append(" Order by fecha_ingresa desc");
            using (IDataReader reader = DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtComprador lComprador = new MmtComprador();
                    lComprador.IdComprador = Int32.Parse(reader.GetValue(0).ToString());
                    lComprador.NombreComercial = reader.GetValue(1).ToString();
                    lComprador.Direccion = reader.GetValue(2).ToString();
                    lComprador.PaginaWeb = reader.GetValue(3).ToString();
                    lComprador.NumeroTelefono = reader.GetValue(4).ToString();
                    if (!reader.IsDBNull(5))
                    {
                        lComprador.AnioFundacion = Int32.Parse(reader.GetValue(5).ToString());
                    }
                    lComprador.Estado = reader.GetValue(6).ToString();
                    lComprador.NombreMembresia = reader.GetValue(7).ToString();

                    lCompradorCol.Add(lComprador);
                }
            }
            return lCompradorCol;
        }

        /// <summary>
        /// Each call consumes one value of SEC_ID_PERFIL, whether or not the insert that follows
        /// succeeds.
        /// </summary>
        public static int ObtenerNumeroComprador()
        {
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Select SEC_ID_PERFIL.nextval");
            lSQLQuery.Append(" From Dual");
            return Int32.Parse(DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteScalar().ToString());
        }

        /// <summary>
        /// Returns the company name, or string.Empty when the query yields a null result, which
        /// happens for an unknown key or a profile with estado 'N'.
        /// </summary>
        public static string GetName(int pIdComprador)
        {
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(@"Select nombre_empresa");
            lSQLQuery.Append(@" From mmt_comprador");
            lSQLQuery.Append(@" Where pk_comprador = " + pIdComprador);
            lSQLQuery.Append(@" And estado <> 'N'");
            object lObject = DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteScalar();
            if (lObject != null)
            {
                return lObject.ToString();
            }
            return string.Empty;
        }

        #region "Procesos"

        /// <summary>
        /// Sets Estado to "A" in memory first so the same value is written, and binds
        /// pTipoMembresia into fk_membresia as a parameter. The note then carries the profile key,
        /// and its author is whatever UsuarioIngresa currently holds, which is empty on a freshly
        /// constructed object.
        /// </summary>
        public void Aprobado(string pTipoMembresia)
        {
            //Preparar Insert MMT_Nota
            Estado = "A";
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Update mmt_comprador");
            lSQLQuery.Append(String.Format(" set estado = '{0}'", Estado));
            lSQLQuery.Append(" ,fk_membresia = :tipoMembresia");
            lSQLQuery.Append(String.Format(" Where pk_comprador = {0}", IdComprador));
            DBCommand.SqlCommand(lSQLQuery.ToString()).AddParameter(":tipoMembresia", DbType.String, pTipoMembresia).ExecuteNonQuery();
            MmtNota lNota = new MmtNota();
            lNota.Descripcion = "Expediente aprobado.";
            lNota.IdPerfil = IdComprador;
            lNota.UsuarioIngresa = UsuarioIngresa;
            lNota.Insertar();
        }

        /// <summary>
        /// Progress only moves forward. With 3 stored, an AvanceIngreso of 2 changes nothing and 5
        /// stores 5. A null stored value fails the comparison in SQL, so it is never updated this
        /// way.
        /// </summary>
        public void ActualizarAvance()
        {
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Update mmt_comprador");
            lSQLQuery.Append(String.Format(" set avance_ingreso = {0}", AvanceIngreso));
            lSQLQuery.Append(String.Format(" Where pk_comprador = {0}", IdComprador));
            lSQLQuery.Append(String.Format(" And avance_ingreso < {0}", AvanceIngreso));
            DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteNonQuery();
        }

        /// <summary>
        /// Follows the same pattern as Aprobado, but sets status "F", makes no membership change,
        /// and adds its own note.
        /// </summary>
        public void Finalizado()
        {
            //Preparar Insert MMT_Nota
            Estado = "F";
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Update mmt_comprador");
            lSQLQuery.Append(String.Format(" set estado = '{0}'", Estado));
            lSQLQuery.Append(String.Format(" Where pk_comprador = {0}", IdComprador));
            DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteNonQuery();
            MmtNota lNota = new MmtNota();
            lNota.Descripcion = "Solicitud de ingreso finalizada";
            lNota.IdPerfil = IdComprador;
            lNota.UsuarioIngresa = UsuarioIngresa;
            lNota.Insertar();
        }

        #endregion

        /// <summary>
        /// Runs the three inserts inside one global transaction, so a failure in the user or role
        /// insert also rolls back the buyer row. pUsuario receives the key generated by Insertar,
        /// which is why the buyer must be inserted first.
        /// </summary>
        public void Crear(SegUsuario pUsuario, SegRolUsuario pRolUsuario)
        {
            try
            {
                //Abrir la conexion
                DBConnection.OpenGlobalConnection();

                //Grupo de transaccion
                DBConnection.IniciarTransaccion();

                //Crear el comprador
                this.Insertar();

                //Crear el usuario
                pUsuario.IdPerfil = this.IdComprador;
                pUsuario.InsertarExterno();

                //Asignar roles al usuario
                pRolUsuario.Insertar();

                //Confirmar los cambios
                DBConnection.GlobalTransaccion.Commit();
            }
            catch (Exception)
            {
                // After the rollback, throw; rethrows the original exception with its stack trace.
                // The finally block closes the global connection on both the success and failure
                // paths.
                DBConnection.GlobalTransaccion.Rollback();
                throw;
            }
            finally
            {
                //Cerrar la conexion
                DBConnection.CloseGlobalConnection();
            }



        }
    }
}
