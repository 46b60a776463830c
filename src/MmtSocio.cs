/*
 * Represents one row of MMT_SOCIO, maps its columns to properties, and runs the SQL that creates,
 * reads and changes socios through the DBCommand and SQLBuild helpers. Reads join MMT_SOCIO to
 * MMT_SOCIO_CRM on the NIT to add the trade name, address, SAP code and company name. These join
 * fields live only in memory and have no Column attribute. Status changes write estado codes: N
 * for annulled, F for finalized and A for approved. Most read queries skip rows with estado 'N'.
 * Aprobado, CambiarMembresia, DesAprobado and Crear share the static global connection and
 * transaction in DBConnection, so their steps commit or roll back together. Insertar has a
 * required order: the new id and the product profile must be set before the row is inserted.
 */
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
    /// The Table and Column attributes tie the class to MMT_SOCIO and each attributed property to a
    /// column. Properties without a Column attribute are filled by join queries or by callers.
    /// </summary>
    [Table(Name = "MMT_SOCIO")]
    public class MmtSocio
    {
        #region Propiedades

        /// <summary>
        /// The database does not generate this value (IsDbGenerated is false). Insertar takes it
        /// from a sequence, and Fill and the update statements use it to find the row.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_SOCIO", IsDbGenerated = false, DbType = "int")]
        public int IdSocio { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ALTA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAlta { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_SECTOR", IsDbGenerated = false, DbType = "int")]
        public int IdSector { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_COMISION", IsDbGenerated = false, DbType = "int")]
        public int IdComision { get; set; }

        [Column(IsPrimaryKey = false, Name = "PAGINA_WEB", IsDbGenerated = false, DbType = "string")]
        public string PaginaWeb { get; set; }

        [Column(IsPrimaryKey = false, Name = "NUMEROS_TELEFONO", IsDbGenerated = false, DbType = "string")]
        public string NumeroTelefono { get; set; }

        [Column(IsPrimaryKey = false, Name = "ANIO_FUNDACION", IsDbGenerated = false, DbType = "int")]
        public int AnioFundacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "NUMERO_EMPLEADOS", IsDbGenerated = false, DbType = "int")]
        public int NumeroEmpleados { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_SKYPE", IsDbGenerated = false, DbType = "string")]
        public string UsuarioSype { get; set; }

        /// <summary>
        /// Flag-style columns such as this one are kept as strings. No code here parses them.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "OPERA_OTRO_PAIS", IsDbGenerated = false, DbType = "string")]
        public string OperaOtroPais { get; set; }

        /// <summary>
        /// Although the name suggests a key, this is mapped and handled as a string, and Inicializa
        /// sets it to empty.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_PAIS_OPERACION", IsDbGenerated = false, DbType = "string")]
        public string IdPaisOperacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "DIRECCION_OPERACION", IsDbGenerated = false, DbType = "string")]
        public string DireccionOperacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "TELEFONO_OPERACION", IsDbGenerated = false, DbType = "string")]
        public string TelefonoOperacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "CONTACTO_OPERACION", IsDbGenerated = false, DbType = "string")]
        public string ContactoOperacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "DESCRIPCION_OPERACION", IsDbGenerated = false, DbType = "string")]
        public string DescripcionOperacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "PERTENECE_A_CORPORACION", IsDbGenerated = false, DbType = "string")]
        public string PertenceACorporacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE_CORPORACION", IsDbGenerated = false, DbType = "string")]
        public string NombreCorporacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "EXPORTA_ACTUALMENTE", IsDbGenerated = false, DbType = "string")]
        public string ExportaActualmente { get; set; }

        [Column(IsPrimaryKey = false, Name = "DESCRIPCION_CRECIMIENTO_EXPORT", IsDbGenerated = false, DbType = "string")]
        public string DescripcionCrecimientoExport { get; set; }

        [Column(IsPrimaryKey = false, Name = "OTROS_DISPONIBILIDAD_ADEC_PROD", IsDbGenerated = false, DbType = "string")]
        public string OtrosDisponibilidadAdecProd { get; set; }

        [Column(IsPrimaryKey = false, Name = "OTROS_INNOVACION", IsDbGenerated = false, DbType = "string")]
        public string OtrosInnovacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "OTROS_COMPRADOR_BUSCA", IsDbGenerated = false, DbType = "string")]
        public string OtrosCompradorBusca { get; set; }

        [Column(IsPrimaryKey = false, Name = "DETALLE_TIPO_COMPRADOR_BUSCA", IsDbGenerated = false, DbType = "string")]
        public string DetalleTipoCompradorBusca { get; set; }

        [Column(IsPrimaryKey = false, Name = "CLIENTE_CTO_INMEDIATO", IsDbGenerated = false, DbType = "string")]
        public string ClienteContactoInmediato { get; set; }

        /// <summary>
        /// The NIT is the join key to MMT_SOCIO_CRM. Existe searches by it, and
        /// ObtenerPerfilProductoPorComision uses it to find the product profile. In LINQ to SQL
        /// mapping, UpdateCheck.Never leaves this column out of optimistic-concurrency checks. The
        /// same applies to the other columns marked this way.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NIT", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string Nit { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        /// <summary>
        /// Stores how far data entry has progressed. ActualizarAvance only ever writes a larger
        /// value than the one already stored.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "AVANCE_INGRESO", IsDbGenerated = false, DbType = "int", UpdateCheck = UpdateCheck.Never)]
        public int AvanceIngreso { get; set; }

        /// <summary>
        /// Insertar sets this from the commission lookup just before the insert. Obtener, Fill and
        /// ObtenerPerfilProducto read it back, and 0 means no profile.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FK_PERFIL_PRODUCTO", IsDbGenerated = false, DbType = "int", UpdateCheck = UpdateCheck.Never)]
        public int IdPerfilProducto { get; set; }

        /// <summary>
        /// The properties from here to the end of the region have no Column attribute. Their values
        /// come from MMT_SOCIO_CRM, lookup tables or callers.
        /// </summary>
        public string Direccion { get; set; }

        /// <summary>
        /// No code in this class reads or sets this property.
        /// </summary>
        public string PathNuevoAdjunto { get; set; }

        public string CodigoSap { get; set; }

        public string NombreComercial { get; set; }

        public string RazonSocial { get; set; }

        /// <summary>
        /// The status methods set this to a one-letter code (N, F or A) and Fill reads the stored
        /// code. Obtener fills it with the status display name from mmt_estado instead.
        /// </summary>
        public string Estado { get; set; }

        public string NombreMembresia { get; set; }

        public string NombrePerfilProducto { get; set; }

        /// <summary>
        /// Kept as a string because Fill copies fk_membresia as text, and the membership methods
        /// pass membership ids as strings too.
        /// </summary>
        public string IdMembresia { get; set; }

        /// <summary>
        /// Fill replaces this list with the attachments loaded for IdSocio.
        /// </summary>
        public List<MmtSocioDocAdjunto> DocumentosAdjuntos { get; set; }

        #endregion

      

        /// <summary>
        /// Gives each mapped string property an empty default, each numeric property 0, FechaAlta
        /// DateTime.MinValue, and the attachment list an empty collection. Estado, UsuarioIngresa,
        /// UsuarioModifica, IdMembresia, PathNuevoAdjunto and the two name fields stay null.
        /// </summary>
        private void Inicializa()
        {
            this.IdSocio = 0;
            this.CodigoSap = string.Empty;
            this.FechaAlta = DateTime.MinValue;
            this.IdSector = 0;
            this.IdComision = 0;
            this.PaginaWeb = string.Empty;
            this.NumeroTelefono = string.Empty;
            this.AnioFundacion = 0;
            this.NumeroEmpleados = 0;
            this.UsuarioSype = string.Empty;
            this.OperaOtroPais = string.Empty;
            this.IdPaisOperacion = string.Empty;
            this.DireccionOperacion = string.Empty;
            this.TelefonoOperacion = string.Empty;
            this.ContactoOperacion = string.Empty;
            this.DescripcionOperacion = string.Empty;
            this.PertenceACorporacion = string.Empty;
            this.NombreCorporacion = string.Empty;
            this.ExportaActualmente = string.Empty;
            this.DescripcionCrecimientoExport = string.Empty;
            this.OtrosDisponibilidadAdecProd = string.Empty;
            this.OtrosInnovacion = string.Empty;
            this.OtrosCompradorBusca = string.Empty;
            this.DetalleTipoCompradorBusca = string.Empty;
            this.ClienteContactoInmediato = string.Empty;
            this.Direccion = string.Empty;
            this.DocumentosAdjuntos = new List<MmtSocioDocAdjunto>();
            this.Nit = string.Empty;
            this.NombreComercial = string.Empty;
            this.RazonSocial = string.Empty;
            this.CodigoSap = string.Empty;
            this.AvanceIngreso = 0;
            this.IdPerfilProducto = 0;


        }
        #region Constructor

        /// <summary>
        /// Inicializa las propiedades de la clase MmtSocio.
        /// </summary>
        public MmtSocio()
        {
            // Every new instance starts from these defaults before a caller or Fill sets real
            // values.
            this.Inicializa();
        }

        #endregion

        #region Operaciones

        /// <summary>
        /// Inserta la informacion de socio en el sistema.
        /// </summary>
        public void Insertar()
        {
            // The order of these steps matters. The id comes from the sequence first. The product
            // profile is then looked up from the current Nit, so Nit must be set before calling.
            // When no commission matches, the profile is 0.
            this.IdSocio = ObtenerId();
            IdPerfilProducto = ObtenerPerfilProductoPorComision();

            // The whole object, with its new id and profile, is handed to the generic insert
            // helper.
            SQLBuild.ExecuteInsertStatement(this);
        }

        public void Actualizar()
        {
            // The update is built from the object's current property values, so the object should
            // have been loaded (for example with Fill) or fully set beforehand.
            SQLBuild.ExecuteUpdateStatement(this);
        }

        /// <summary>
        /// Anula la informacion de socio.
        /// </summary>
        public void Anular(string pUsuario)
        {
            // 'N' marks the row as annulled. Obtener, Fill, GetName, GetCodigoSap,
            // ObtenerPerfilProducto, Existe and the first part of ObtenerCorreo all leave out rows
            // in this state.
            this.Estado = "N";

            StringBuilder sql = new StringBuilder();
            sql.Append(" Update mmt_socio"); 
            sql.Append(" set estado = :estado");
            sql.Append(" ,usuario_anula = :usuario");
            // sysdate takes the annulment time from the database server's clock, not the
            // application's.
            sql.Append(" ,fecha_anula = sysdate"); 
            sql.Append(" Where pk_socio = :socio");

            DBCommand.SqlCommand(sql.ToString())
                .AddParameter(":estado", DbType.String, this.Estado)
                .AddParameter(":usuario", DbType.String, pUsuario)
                .AddParameter(":socio", DbType.String, this.IdSocio)
                .ExecuteNonQuery();
        }

        /// <summary>
        /// Obtiene el nuevo id.
        /// </summary>
        public static int ObtenerId()
        {
            // Reads the next value of the Oracle sequence through the one-row dual table. Each
            // call uses up one number, even if the insert that follows fails.
            StringBuilder sql = new StringBuilder();
            sql.Append(" Select SEC_ID_PERFIL.nextval");
            sql.Append(" From Dual");

            // The scalar is parsed as text into an int. A sequence value above int.MaxValue would
            // make int.Parse throw an OverflowException.
            return int.Parse(DBCommand.SqlCommand(sql.ToString()).ExecuteScalar().ToString());            
        }

        /// <summary>
        /// Obtiene el listado de socios.
        /// </summary>
        public static IEnumerable<MmtSocio> Obtener(string pNit)
        {
            // Returns every socio that is not annulled, or only the ones matching pNit when it is
            // given. Each result holds the list columns only, not the full record that Fill loads.
            List<MmtSocio> lSocios = new List<MmtSocio>();

            StringBuilder sql = new StringBuilder();
            sql.Append(" select s.pk_socio");
            sql.Append(" ,e.nombre_comercial");
            sql.Append(" ,e.direccion");
            sql.Append(" ,s.pagina_web");
            sql.Append(" ,s.numeros_telefono");
            sql.Append(" ,s.usuario_skype");
            sql.Append(" ,s.nit");
            sql.Append(" ,e.razon_social");
            sql.Append(" ,e.codigo_sap");
            sql.Append(" ,est.nombre_estado");
            sql.Append(" ,m.nombre_membresia");
            sql.Append(" ,pp.nombre_perfil_producto");
            sql.Append(" ,s.fk_perfil_producto");

            sql.Append(" From mmt_socio s, MMT_SOCIO_CRM e, mmt_estado est");
            sql.Append(" ,mmt_membresia m, mmt_perfil_producto pp");
            sql.Append(" Where s.estado <> 'N'");
            // This is an inner join on the NIT, so a socio with no MMT_SOCIO_CRM row does not
            // appear. The join to mmt_estado below drops rows whose status code has no entry
            // there.
            sql.Append(" And s.nit = e.nit");

            // The NIT filter is added only for a non-empty pNit. The parameter is bound under the
            // same check further down, so the placeholder and its value always appear together.
            if (!string.IsNullOrEmpty(pNit))
            {
                sql.Append(" And e.nit = :nit");
            }

            sql.Append(" And s.estado = est.estado");
            // The Oracle (+) marks outer joins. Socios without a membership or product profile
            // still appear, and their names come back as DBNull, which ToString turns into an
            // empty string.
            sql.Append(" And s.fk_membresia = m.id_membresia(+)");
            sql.Append(" And s.fk_perfil_producto = pp.pk_perfil_producto(+)");
            // The newest entries come first.
            sql.Append(" Order by fecha_ingresa desc");

            var comando = DBCommand.SqlCommand(sql.ToString());

            if (!string.IsNullOrEmpty(pNit))
            {
                comando = comando.AddParameter(":nit", DbType.String, pNit);
            }

            using (IDataReader rdr = comando.ExecuteReader())
            {
                while (rdr.Read())
                {
                    MmtSocio socio = new MmtSocio();
                    socio.IdSocio = int.Parse(rdr.GetValue(0).ToString());
                    socio.NombreComercial = rdr.GetValue(1).ToString();
                    socio.Direccion = rdr.GetValue(2).ToString();
                    socio.PaginaWeb = rdr.GetValue(3).ToString();
                    socio.NumeroTelefono = rdr.GetValue(4).ToString();
                    socio.UsuarioSype = rdr.GetValue(5).ToString();
                    socio.Nit = rdr.GetValue(6).ToString();
                    socio.RazonSocial = rdr.GetValue(7).ToString();
                    socio.CodigoSap = rdr.GetValue(8).ToString();
                    // Estado gets the status name from mmt_estado here, not the one-letter code
                    // that Fill reads.
                    socio.Estado = rdr.GetValue(9).ToString();
                    socio.NombreMembresia = rdr.GetValue(10).ToString();
                    socio.NombrePerfilProducto = rdr.GetValue(11).ToString();

                    // fk_perfil_producto may be null because of the outer join. When it is null,
                    // the constructor's default of 0 stays.
                    if (!rdr.IsDBNull(12))
                    {
                        socio.IdPerfilProducto = int.Parse(rdr.GetValue(12).ToString());
                    }

                    lSocios.Add(socio);
                }
            }

            return lSocios;
        }

        /// <summary>
        /// LLena el objeto con toda la informacion de socio.
        /// </summary>
        public void Fill()
        {
            // Loads the full record for the current IdSocio, so IdSocio must be set first. The
            // select list order must match the GetValue indexes below.
            StringBuilder sql = new StringBuilder();
            sql.Append(" select e.codigo_sap");
            sql.Append(" ,fecha_alta");
            sql.Append(" ,fk_sector");
            sql.Append(" ,fk_comision");
            sql.Append(" ,e.nombre_comercial");
            sql.Append(" ,e.direccion");
            sql.Append(" ,pagina_web");
            sql.Append(" ,numeros_telefono");
            sql.Append(" ,anio_fundacion");
            sql.Append(" ,numero_empleados");
            sql.Append(" ,usuario_skype");
            sql.Append(" ,opera_otro_pais");
            sql.Append(" ,fk_pais_operacion");
            sql.Append(" ,direccion_operacion");
            sql.Append(" ,telefono_operacion");
            sql.Append(" ,descripcion_operacion");
            sql.Append(" ,pertenece_a_corporacion");
            sql.Append(" ,nombre_corporacion");
            sql.Append(" ,exporta_actualmente");
            sql.Append(" ,descripcion_crecimiento_export");
            sql.Append(" ,otros_disponibilidad_adec_prod");
            sql.Append(" ,otros_innovacion");
            sql.Append(" ,otros_comprador_busca");
            sql.Append(" ,detalle_tipo_comprador_busca");
            sql.Append(" ,cliente_cto_inmediato");
            sql.Append(" ,e.nit");
            sql.Append(" ,e.razon_social");
            sql.Append(" ,s.contacto_operacion");
            sql.Append(" ,s.avance_ingreso");
            sql.Append(" ,s.estado");
            sql.Append(" ,s.fk_perfil_producto");
            sql.Append(" ,s.fk_membresia");

            sql.Append(" From mmt_socio s, mmt_socio_crm e");
            // IdSocio is an int, so it is added to the SQL as plain digits.
            sql.Append(" where s.pk_socio = " + this.IdSocio.ToString());
            sql.Append(" And s.estado <> 'N'");
            // This is an outer join to the CRM table. A socio with no CRM row still loads, and its
            // CRM fields come back empty.
            sql.Append(" And s.nit = e.nit(+)");

            using (IDataReader rdr = DBCommand.SqlCommand(sql.ToString()).ExecuteReader())
            {
                // If no row comes back, because the id does not exist or the socio is annulled,
                // every property keeps its earlier value. Only the attachments below are still
                // reloaded.
                if (rdr.Read())
                {
                    this.CodigoSap = rdr.GetValue(0).ToString();

                    // Nullable date and number columns are checked for DBNull before parsing, so a
                    // null leaves the default (MinValue or 0) in place.
                    if (!rdr.IsDBNull(1))
                    {
                        this.FechaAlta = DateTime.Parse(rdr.GetValue(1).ToString());
                    }

                    if (!rdr.IsDBNull(2))
                    {
                        this.IdSector = int.Parse(rdr.GetValue(2).ToString());
                    }

                    if (!rdr.IsDBNull(3))
                    {
                        this.IdComision = int.Parse(rdr.GetValue(3).ToString());
                    }

                    this.NombreComercial = rdr.GetValue(4).ToString();
                    this.Direccion = rdr.GetValue(5).ToString();
                    this.PaginaWeb = rdr.GetValue(6).ToString();
                    this.NumeroTelefono = rdr.GetValue(7).ToString();

                    if (!rdr.IsDBNull(8))
                    {
                        this.AnioFundacion = int.Parse(rdr.GetValue(8).ToString());
                    }

                    if (!rdr.IsDBNull(9))
                    {
                        this.NumeroEmpleados = int.Parse(rdr.GetValue(9).ToString());
                    }

                    this.UsuarioSype = rdr.GetValue(10).ToString();
                    this.OperaOtroPais = rdr.GetValue(11).ToString();
                    this.IdPaisOperacion = rdr.GetValue(12).ToString();
                    this.DireccionOperacion = rdr.GetValue(13).ToString();
                    this.TelefonoOperacion = rdr.GetValue(14).ToString();
                    this.DescripcionOperacion = rdr.GetValue(15).ToString();
                    this.PertenceACorporacion = rdr.GetValue(16).ToString();
                    this.NombreCorporacion = rdr.GetValue(17).ToString();
                    this.ExportaActualmente = rdr.GetValue(18).ToString();
                    this.DescripcionCrecimientoExport = rdr.GetValue(19).ToString();
                    this.OtrosDisponibilidadAdecProd = rdr.GetValue(20).ToString();
                    this.OtrosInnovacion = rdr.GetValue(21).ToString();
                    this.OtrosCompradorBusca = rdr.GetValue(22).ToString();
                    this.DetalleTipoCompradorBusca = rdr.GetValue(23).ToString();
                    this.ClienteContactoInmediato = rdr.GetValue(24).ToString();
                    this.Nit = rdr.GetValue(25).ToString();
                    this.RazonSocial = rdr.GetValue(26).ToString();
                    this.ContactoOperacion = rdr.GetValue(27).ToString();
                    // avance_ingreso is parsed without a DBNull check. A null value here gives an
                    // empty string, which int.Parse rejects.
                    this.AvanceIngreso = int.Parse(rdr.GetValue(28).ToString());
                    this.Estado = rdr.GetValue(29).ToString();

                    if (!rdr.IsDBNull(30))
                    {
                        this.IdPerfilProducto = int.Parse(rdr.GetValue(30).ToString());
                    }

                    if (!rdr.IsDBNull(31))
                    {
                        this.IdMembresia = rdr.GetValue(31).ToString();
                    }

                }
            }

            // The cast requires MmtSocioDocAdjunto.Obtener to return a List at run time. This runs
            // even when no socio row was found.
            this.DocumentosAdjuntos = (List<MmtSocioDocAdjunto>)MmtSocioDocAdjunto.Obtener(this.IdSocio);
        }

        public string ObtenerBasePathAdjuntos()
        {
            // Builds the attachment folder from the SAP code. For example, code 1001 gives
            // "/Store/Socios/1001/", and an empty code gives "/Store/Socios//". CodigoSap must
            // therefore be loaded first.
            return string.Format("/Store/Socios/{0}/", this.CodigoSap);
        }

        /// <summary>
        /// Obtiene el nombre comercial del socio.
        /// </summary>
        public static string GetName(int pIdSocio)
        {
            // Looks up the trade name of a socio that is not annulled through its CRM row. The int
            // id goes into the SQL as digits.
            StringBuilder sql = new StringBuilder();
            sql.Append("Select crm.nombre_comercial");            
            sql.Append(" From mmt_socio s, mmt_socio_crm crm");
            sql.Append(" Where s.pk_socio = " + pIdSocio.ToString());
            sql.Append(" And s.estado <> 'N'");
            sql.Append(" And s.nit = crm.nit");

            object result =  DBCommand.SqlCommand(sql.ToString()).ExecuteScalar();

            // A null scalar returns an empty string. A DBNull value also ends up empty, because
            // its ToString is empty.
            if (result == null)
            {
                return string.Empty;
            }

            return result.ToString();
        }

        public static string GetCodigoSap(int pIdSocio)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select crm.codigo_sap");
            sql.Append(" From mmt_socio s, mmt_socio_crm crm");
            sql.Append(" Where s.pk_socio = " + pIdSocio.ToString());
            sql.Append(" And s.estado <> 'N'");
            sql.Append(" And s.nit = crm.nit");

            // Convert.ToString turns both null and DBNull into an empty string, so a missing or
            // annulled socio gives "" rather than an exception.
            return Convert.ToString(DBCommand.SqlCommand(sql.ToString()).ExecuteScalar());
        }

        /// <summary>
        /// Actualiza el avance ingresado.
        /// </summary>
        public void ActualizarAvance()
        {
            // Raises the stored progress but never lowers it.
            StringBuilder sql = new StringBuilder();
            sql.Append(" Update mmt_socio");
            sql.Append(string.Format(" set avance_ingreso = {0}", this.AvanceIngreso));
            sql.Append(string.Format(" Where pk_socio = {0}", this.IdSocio));
            // Because of this condition, no row changes when the stored value is already equal or
            // higher. For example, stored 3 with AvanceIngreso 5 becomes 5, while stored 5 with
            // AvanceIngreso 3 stays 5. A null stored value never compares as lower, so it is not
            // updated.
            sql.Append(string.Format(" And avance_ingreso < {0}", this.AvanceIngreso));

            DBCommand.SqlCommand(sql.ToString()).ExecuteNonQuery();
        }

        /// <summary>
        /// Cambia el estado a finalizado.
        /// </summary>
        public void Finalizado(string pUsuario)
        {
            // 'F' marks the entry request as finalized. DesAprobado also writes this code when it
            // removes an approval.
            this.Estado = "F";

            StringBuilder sql = new StringBuilder();
            sql.Append(" Update mmt_socio");
            sql.Append(string.Format(" set estado = '{0}'", this.Estado));
            sql.Append(string.Format(" Where pk_socio = {0}", this.IdSocio));

            // This method opens no transaction of its own. The status update runs first and the
            // note insert follows as a separate step.
            DBCommand.SqlCommand(sql.ToString()).ExecuteNonQuery();

            // Records the status change as a note tied to this socio's id, written by pUsuario.
            MmtNota nota = new MmtNota()
            {
                Descripcion = "Solicitud de ingreso finalizada",
                IdPerfil = this.IdSocio,
                UsuarioIngresa = pUsuario
            };
            nota.Insertar();
        }

        /// <summary>
        /// Cambia el estado a aprobado.
        /// </summary>
        public void Aprobado(string pTipoMembresia, string pUsuario)
        {
            // Puts the status change and its note in one transaction on the shared global
            // connection. Either both are committed or both are rolled back.
            try
            {
                DBConnection.OpenGlobalConnection();
                DBConnection.IniciarTransaccion();

                // The in-memory Estado changes before the update runs, so it stays 'A' even if the
                // transaction rolls back.
                this.Estado = "A";

                StringBuilder sql = new StringBuilder();
                sql.Append(" Update mmt_socio");
                sql.Append(string.Format(" set estado = '{0}'", this.Estado));
                // The membership id goes in as a parameter, while the status code and socio id are
                // written into the SQL text.
                sql.Append(" ,fk_membresia = :membresia");
                sql.Append(string.Format(" Where pk_socio = {0}", this.IdSocio));

                DBCommand.SqlCommand(sql.ToString())
                    .AddParameter(":membresia", DbType.String, pTipoMembresia)
                    .ExecuteNonQuery();

                MmtNota nota = new MmtNota()
                {
                    Descripcion = "Expediente aprobado.",
                    IdPerfil = this.IdSocio,
                    UsuarioIngresa = pUsuario
                };
                nota.Insertar();

                DBConnection.GlobalTransaccion.Commit();
            }
            catch (Exception)
            {
                // Any failure rolls back both the update and the note, then rethrows the original
                // exception to the caller.
                DBConnection.GlobalTransaccion.Rollback();
                throw;
            }
            finally
            {
                // The shared connection is closed whether the method succeeds or fails.
                DBConnection.CloseGlobalConnection();
            }
        }

        /// <summary>
        /// Obtiene el nombre de la membresia.
        /// </summary>
        public string ObtenerNombreMembresia()
        {
            // Returns the current membership name, or an empty string when the socio has none.
            // This query does not filter out annulled socios.
            StringBuilder sql = new StringBuilder();
            sql.Append(" select nombre_membresia");
            sql.Append(" From  mmt_socio, mmt_membresia ");
            sql.Append(string.Format(" Where pk_socio = {0}", this.IdSocio));
            // This is an inner join, so a null fk_membresia matches nothing and the result comes
            // back null.
            sql.Append(" and fk_membresia = id_membresia");

            object result = DBCommand.SqlCommand(sql.ToString()).ExecuteScalar();

            if (result == null)
            {
                return string.Empty;
            }

            return result.ToString();
        }

        /// <summary>
        /// Cambia la membresia del socio.
        /// </summary>
        public void CambiarMembresia(string pIdMembresiaNueva, string pNombreMembresiaNueva, string pUsuario)
        {
            try
            {
                DBConnection.OpenGlobalConnection();

                // The old name is read on the open connection before the transaction begins,
                // because the update below would overwrite fk_membresia.
                string nombreMembresiaAnterior = this.ObtenerNombreMembresia();

                DBConnection.IniciarTransaccion();

                // Only fk_membresia changes. The status and other columns are left as they are.
                StringBuilder sql = new StringBuilder();
                sql.Append(" Update mmt_socio");
                sql.Append(" set ");
                sql.Append(" fk_membresia = :membresia");
                sql.Append(string.Format(" Where pk_socio = {0}", this.IdSocio));

                DBCommand.SqlCommand(sql.ToString())
                    .AddParameter(":membresia", DbType.String, pIdMembresiaNueva)
                    .ExecuteNonQuery();

                // For example, a move from Oro to Plata writes "La membresia ha sido cambiada de
                // Oro a Plata." If the socio had no membership, the old name part is empty.
                MmtNota nota = new MmtNota()
                {
                    Descripcion = string.Format("La membresia ha sido cambiada de {0} a {1}.", nombreMembresiaAnterior, pNombreMembresiaNueva),
                    IdPerfil = this.IdSocio,
                    UsuarioIngresa = pUsuario
                };
                nota.Insertar();

                DBConnection.GlobalTransaccion.Commit();
            }
            catch (Exception)
            {
                // The membership update and the note are undone together, and the exception is
                // passed on to the caller.
                DBConnection.GlobalTransaccion.Rollback();
                throw;
            }
            finally
            {
                DBConnection.CloseGlobalConnection();
            }
        }

        /// <summary>
        /// Cambia el estado a finalizado y quita la membresia.
        /// </summary>
        public void DesAprobado(string pUsuario)
        {
            // Reverses an approval. In one global transaction it sets the status back to 'F',
            // clears the membership and writes a note.
            try
            {
                DBConnection.OpenGlobalConnection();
                DBConnection.IniciarTransaccion();

                this.Estado = "F";

                StringBuilder sql = new StringBuilder();
                sql.Append(" Update mmt_socio");
                sql.Append(string.Format(" set estado = '{0}'", this.Estado));
                // Setting fk_membresia to null makes the outer joins in Obtener return an empty
                // membership name, and makes ObtenerNombreMembresia return "".
                sql.Append(" ,fk_membresia = null");
                sql.Append(string.Format(" Where pk_socio = {0}", this.IdSocio));

                DBCommand.SqlCommand(sql.ToString()).ExecuteNonQuery();

                MmtNota nota = new MmtNota()
                {
                    Descripcion = "Expediente desautorizado.",
                    IdPerfil = this.IdSocio,
                    UsuarioIngresa = pUsuario
                };
                nota.Insertar();

                DBConnection.GlobalTransaccion.Commit();
            }
            catch (Exception)
            {
                // On failure the status, the membership and the note all stay as they were, and
                // the exception is rethrown.
                DBConnection.GlobalTransaccion.Rollback();
                throw;
            }
            finally
            {
                DBConnection.CloseGlobalConnection();
            }
        }

        /// <summary>
        /// Obtiene el perfil de producto.
        /// </summary>
        public static int ObtenerPerfilProducto(int pIdSocio)
        {
            // A static lookup that needs only the id. Unlike the other id-based methods, it binds
            // the id as a parameter.
            StringBuilder sql = new StringBuilder();
            sql.Append(" select fk_perfil_producto");
            sql.Append(" from mmt_socio");
            sql.Append(" where pk_socio = :idSocio");
            sql.Append(" And estado <> 'N'");

            object result = DBCommand.SqlCommand(sql.ToString())
                .AddParameter(":idSocio", DbType.Int32, pIdSocio)
                .ExecuteScalar();

            // This check covers a null result (no matching or only annulled row) and DBNull, whose
            // text is empty. Both give 0.
            if (string.IsNullOrEmpty(result?.ToString()))
            {
                return 0;
            }

            return int.Parse(result.ToString());
        }

        /// <summary>
        /// Finds the product profile whose commission matches the CRM commission, sector or
        /// committee for this Nit. Insertar calls it, so Nit must be set before Insertar.
        /// </summary>
        public int ObtenerPerfilProductoPorComision()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select id_perfil_prod");
            sql.Append(" from mmt_comision_perfil_prod p, mmt_socio_crm crm");
            sql.Append(" where nit = :Nit");
            sql.Append(" And (crm.comision = p.comision");
            sql.Append(" Or crm.sector = p.comision");
            // Without an ORDER BY, when more than one profile matches, the value returned is
            // whichever row the scalar read gets first.
            sql.Append(" Or crm.comite = p.comision)");

            object result = DBCommand.SqlCommand(sql.ToString())
                .AddParameter(":Nit", DbType.String, this.Nit)
                .ExecuteScalar();

            // When nothing matches, the result is 0. That 0 is what Insertar stores in
            // IdPerfilProducto.
            if (result == null)
            {
                return 0;
            }

            return int.Parse(result.ToString());
        }

        public string ObtenerCorreo()
        {
            // Gathers the socio's CRM email and the emails of its active users into one
            // comma-separated string.
            string correos = string.Empty;

            StringBuilder sql = new StringBuilder();
            sql.Append(" select correo");
            sql.Append(" from mmt_socio s, mmt_socio_crm crm");
            sql.Append(" where s.pk_socio = :idSocio");
            sql.Append(" And s.estado <> 'N'");
            sql.Append(" And s.nit = crm.nit ");
            // UNION removes duplicate addresses, so an email found both in the CRM row and on a
            // user account appears only once.
            sql.Append(" union");
            sql.Append(" select correo_usuario");
            sql.Append(" From seg_usuario");
            sql.Append(" Where fk_perfil = :idSocio");
            sql.Append(" and activo = 'S'");

            using (IDataReader rdr = DBCommand.SqlCommand(sql.ToString())
                .AddParameter(":idSocio", DbType.Int32, this.IdSocio)
                .ExecuteReader())
            {
                while (rdr.Read())
                {
                    // The first value is taken as it is, and each later one is added after a
                    // comma. For example, rows A and B give "A,B", and no rows give an empty
                    // string.
                    if (string.IsNullOrEmpty(correos))
                    {
                        correos = rdr.GetValue(0).ToString();
                    }
                    else
                    {
                        correos = correos + "," + rdr.GetValue(0).ToString();
                    }                   
                }
            }
            

            return correos;
        }

        /// <summary>
        /// Returns the id of the socio with this NIT that is not annulled, or 0 if there is none.
        /// The same call serves as both an existence check and an id lookup.
        /// </summary>
        public static int Existe(string nitCrm)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select pk_socio");
            sql.Append(" from mmt_socio");
            sql.Append(" where nit = :nit");
            sql.Append(" And estado <> 'N'");

            object result = DBCommand.SqlCommand(sql.ToString())
                                .AddParameter(":nit", DbType.String, nitCrm)
                                .ExecuteScalar();

            if (result == null)
            {
                return 0;
            }

            return int.Parse(result.ToString());
        }

        /// <summary>
        /// Creates the socio, its external user and that user's role together in one transaction on
        /// the global connection.
        /// </summary>
        public void Crear(SegUsuario pUsuario, SegRolUsuario pRolUsuario)
        {
            try
            {
                DBConnection.OpenGlobalConnection();
                DBConnection.IniciarTransaccion();

                // Insertar must come first, because it assigns IdSocio from the sequence and the
                // user needs that id.
                Insertar();

                // Linking the user through IdPerfil makes it one of the accounts that
                // ObtenerCorreo lists for this socio.
                pUsuario.IdPerfil = this.IdSocio;
                pUsuario.InsertarExterno();

                // The role object is inserted as the caller passed it. Nothing from the new socio
                // or user is copied into it here.
                pRolUsuario.Insertar();

                DBConnection.GlobalTransaccion.Commit();
            }
            catch (Exception)
            {
                // A failure at any of the three inserts rolls back all of them and rethrows. The
                // sequence number Insertar took is still used up.
                DBConnection.GlobalTransaccion.Rollback();
                throw;
            }
            finally
            {
                // The global connection is closed on every path, so later operations start with a
                // fresh open call.
                DBConnection.CloseGlobalConnection();
            }
        }
        #endregion
    }
}
