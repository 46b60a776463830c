/*
 * Maps a buyer's certificate requirement for a product, linking a buyer to an entry of the
 * certificate catalogue. Rows are created and edited through SQLBuild, cancelled in place by
 * Borrar, and listed per buyer by Obtener. Obtener joins the catalogue to fill NombreCertificacion
 * and hides cancelled rows. DescripcionImportancia turns the stored one-letter importance into a
 * label, and Cumple is an in-memory flag that no query in this class reads or writes.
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
    ///         Table Name: mmt_comprador_Certificacion
    ///     Fecha de la Clase:
    ///         01/04/2013 11:45:19
    /// </summary>
    [Table(Name = "MMT_COMPRADOR_CERTIFICACION")]
    public class MmtCompradorCertificacion
    {
        #region "Propiedades"

        /// <summary>
        ///     Propiedades para la tabla mmt_comprador_Certificacion
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_COMPRADOR_CERTIFICACION", IsDbGenerated = false, DbType = "int")]
        public int IdCompradorCertificacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_CERTIFICACION", IsDbGenerated = false, DbType = "int")]
        public int IdCertificacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "PRODUCTO", IsDbGenerated = false, DbType = "string")]
        public string Producto { get; set; }

        [Column(IsPrimaryKey = false, Name = "IMPORTANCIA", IsDbGenerated = false, DbType = "string")]
        public string Importancia { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        /// <summary>
        /// Not mapped; Obtener fills it from the joined MMT_CERTIFICACION row.
        /// </summary>
        public string NombreCertificacion { get; set; }

        /// <summary>
        /// Read-only label derived from Importancia: "R" gives "Recomendable", "N" gives
        /// "Necesaria", and any other value, including the empty default, is returned unchanged.
        /// </summary>
        public string DescripcionImportancia
        {
            get
            {
                switch (Importancia)
                {
                    case "R":
                        return "Recomendable";
                    case "N":
                        return "Necesaria";
                    default:
                        return Importancia;
                }
            }
        }

        /// <summary>
        /// Not mapped to a column; it starts false.
        /// </summary>
        public bool Cumple { get; set; }

        #endregion

        #region "Inicializar"

        private void Inicializa()
        {
            IdCompradorCertificacion = 0;
            IdComprador = 0;
            Importancia = string.Empty;
            UsuarioIngresa = String.Empty;
            UsuarioModifica = String.Empty;
            FechaModifica = DateTime.MinValue;
            IdCertificacion = 0;
            Producto = String.Empty;
            NombreCertificacion = String.Empty;
            Cumple = false;
        }

        #endregion 

        public MmtCompradorCertificacion()
        {
            Inicializa();
        }


        #region "Metodos Insert, Update, Delete"

        public void Insertar()
        {
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this, true);
        }

        /// <summary>
        /// Metodo que actualiza en la base de datos
        /// </summary>
        public void Actualizar()
        {
            SIE.Tools.SQLBuild.ExecuteUpdateStatement(this);
        }

        /// <summary>
        /// Cancels by key without deleting: the row gets estado_registro 'B', usuario_anula from
        /// pUsuario and fecha_anula from the database clock, so Obtener stops returning it. The
        /// audit columns here are usuario_anula and fecha_anula, not the usuario_anulacion and
        /// fecha_anulacion used by MMT_CERTIFICACION.
        /// </summary>
        public void Borrar(string pUsuario)
        {
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Update MMT_COMPRADOR_Certificacion");
            lSQLQuery.Append(" set");
            lSQLQuery.Append(" estado_registro = 'B'");
            lSQLQuery.Append(" ,usuario_anula = :usuarioAnula");
            lSQLQuery.Append(" ,fecha_anula = Sysdate");
            lSQLQuery.Append(" where PK_COMPRADOR_CERTIFICACION = :idCetificacionComprador ");
            DBCommand.SqlCommand(lSQLQuery.ToString()).AddParameter(":usuarioAnula", DbType.String, pUsuario).AddParameter(":idCetificacionComprador", DbType.Int32, IdCompradorCertificacion).ExecuteNonQuery();
        }


        #endregion

        public static List<MmtCompradorCertificacion> Obtener(int pIdComprador)
        {
            // Returns only rows with estado_registro 'A' whose fk_certificacion matches a
            // catalogue entry. An unknown buyer gives an empty list, not null.
            List<MmtCompradorCertificacion> lCompradorCetCol = new List<MmtCompradorCertificacion>();
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Select");
            lSQLQuery.Append(" sa.pk_comprador_certificacion");
            lSQLQuery.Append(" ,sa.fk_comprador");
            lSQLQuery.Append(" ,sa.producto");
            lSQLQuery.Append(" ,sa.importancia");
            lSQLQuery.Append(" ,sa.usuario_ingresa");
            lSQLQuery.Append(" ,sa.usuario_modifica");
            lSQLQuery.Append(" ,sa.fecha_modifica");
            lSQLQuery.Append(" ,sa.fk_certificacion");
            lSQLQuery.Append(" ,c.nombre_Certificacion");
            lSQLQuery.Append(" From MMT_COMPRADOR_Certificacion sa, MMT_CERTIFICACION c");
            lSQLQuery.Append(" Where sa.fk_comprador = " + pIdComprador);
            lSQLQuery.Append(" and sa.estado_registro = 'A'");
            lSQLQuery.Append(" and sa.fk_certificacion = c.pk_certificacion");
            using (IDataReader reader = DBCommand.SqlCommand(lSQLQuery.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtCompradorCertificacion lCompradorCertificacion = new MmtCompradorCertificacion();
                    lCompradorCertificacion.IdCompradorCertificacion = Int32.Parse(reader.GetValue(0).ToString());
                    lCompradorCertificacion.IdComprador = Int32.Parse(reader.GetValue(1).ToString());
                    lCompradorCertificacion.Producto = reader.GetValue(2).ToString();
                    lCompradorCertificacion.Importancia = reader.GetValue(3).ToString();
                    lCompradorCertificacion.UsuarioIngresa = reader.GetValue(4).ToString();
                    lCompradorCertificacion.UsuarioModifica = reader.GetValue(5).ToString();
                    // FechaModifica round-trips through ToString and DateTime.Parse, both using
                    // the current culture. A null date leaves the DateTime.MinValue set by
                    // Inicializa.
                    if (!reader.IsDBNull(6))
                    {
                        lCompradorCertificacion.FechaModifica = DateTime.Parse(reader.GetValue(6).ToString());
                    }
                    if (!reader.IsDBNull(7))
                    {
                        lCompradorCertificacion.IdCertificacion = Int32.Parse(reader.GetValue(7).ToString());
                    }
                    // The catalogue name comes from the join, which does not filter on the
                    // catalogue's own estado_registro. A certificate whose catalogue row is marked
                    // 'B' therefore still appears with its name.
                    lCompradorCertificacion.NombreCertificacion = reader.GetValue(8).ToString();
                    lCompradorCetCol.Add(lCompradorCertificacion);
                }
            }
            return lCompradorCetCol;
        }

    }
}
