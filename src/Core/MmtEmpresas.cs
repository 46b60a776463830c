/*
 * Maps MMT_EMPRESAS rows to company objects with contact data, founding year, staff count and
 * audit columns. Insertar, Actualizar and Borrar hand the instance to SQLBuild, and Obtener
 * returns the rows from SQLBuild.Get sorted by company name. Fill is the one method here that
 * reads by key: the caller sets IdEmpresa first, then Fill loads that row's descriptive columns
 * into the same instance through a raw data reader. Inicializa, called from the constructor,
 * resets the properties before any of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.Tools;
using System.Data;
using SIE.DataAccess;

namespace Connecting.Core
{
    [Table(Name = "MMT_EMPRESAS")]
    public class MmtEmpresas
    {
        #region Propiedades
        [Column(IsPrimaryKey = true, Name = "PK_EMPRESA", IsDbGenerated = false, DbType = "Int32")]
        public int IdEmpresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public string NombreEmpresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "DIRECCION", IsDbGenerated = false, DbType = "string")]
        public string Direccion { get; set; }

        [Column(IsPrimaryKey = false, Name = "PAGINA_WEB", IsDbGenerated = false, DbType = "string")]
        public string PaginaWeb { get; set; }

        [Column(IsPrimaryKey = false, Name = "TELEFONO", IsDbGenerated = false, DbType = "string")]
        public string Telefono { get; set; }

        [Column(IsPrimaryKey = false, Name = "ANIO_FUNDACION", IsDbGenerated = false, DbType = "Int32")]
        public int AnioFundacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "NUMERO_EMPLEADOS", IsDbGenerated = false, DbType = "Int32")]
        public int NumeroEmpleados { get; set; }

        [Column(IsPrimaryKey = false, Name = "SKYPE_EMPRESA", IsDbGenerated = false, DbType = "string")]
        public string SkypeEmpresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_ANULACION", IsDbGenerated = false, DbType = "string")]
        public string UsuarioAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ANULACION", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        #endregion

        #region Metodos

        private void Inicializa()
        {
            IdEmpresa = 0;
            NombreEmpresa = string.Empty;
            Direccion = string.Empty;
            PaginaWeb = string.Empty;
            Telefono = string.Empty;
            AnioFundacion = 0;
            NumeroEmpleados = 0;
            SkypeEmpresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
        }

        #endregion

        #region Constructores

        public MmtEmpresas()
        {
            Inicializa();
        }

        #endregion

        #region Acciones

        /// <summary>
        /// Fill needs IdEmpresa set beforehand. When no row matches, the reader yields nothing and
        /// every property keeps the value it had before the call.
        /// </summary>
        public void Fill()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("  Select");
            sql.Append(" s.pk_Empresa,");
            sql.Append(" s.nombre,");
            sql.Append(" s.direccion,");
            sql.Append(" s.pagina_web,");
            sql.Append(" s.telefono, ");
            sql.Append(" s.anio_fundacion,");
            sql.Append(" s.numero_empleados,");
            sql.Append(" s.skype_empresa");
            sql.Append(" from mmt_Empresas s");
            // IdEmpresa is formatted straight into the text, so an id of 7 yields " where
            // s.pk_empresa = 7". The audit columns are not selected, so Fill never changes them.
            sql.Append(String.Format(" where s.pk_empresa = {0}", IdEmpresa));

            // The using block disposes the reader even if a parse throws midway, but properties
            // assigned before the failure stay changed.
            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).ExecuteReader())
            {
                // Only the first row is read. pk_empresa is the key, so at most one row is
                // expected.
                if (dr.Read())
                {
                    // Values are read by ordinal, so indices 0 to 7 must match the order of the
                    // selected columns; reordering the SELECT without updating them puts values in
                    // the wrong properties. Each numeric column goes through ToString and
                    // Int32.Parse, which needs a non-null integer. A NULL arrives as DBNull, whose
                    // text is empty, and Int32.Parse then throws FormatException.
                    IdEmpresa = Int32.Parse(dr.GetValue(0).ToString());
                    NombreEmpresa = dr.GetValue(1).ToString();
                    Direccion = dr.GetValue(2).ToString();
                    PaginaWeb = dr.GetValue(3).ToString();
                    Telefono = dr.GetValue(4).ToString();
                    AnioFundacion = Int32.Parse(dr.GetValue(5).ToString());
                    NumeroEmpleados = Int32.Parse(dr.GetValue(6).ToString());
                    SkypeEmpresa = dr.GetValue(7).ToString();
                }
            }
        }

        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }
        public static List<MmtEmpresas> Obtener()
        {
            // Sorting happens in memory with the default string comparer after SQLBuild.Get
            // returns. ToList hands back a materialised list.
            return SQLBuild.Get<MmtEmpresas>(new MmtEmpresas()).OrderBy(p => p.NombreEmpresa).ToList();
        }

        #endregion

    }

}
