/*
 * Maps the certificate catalogue table to a class whose properties carry LINQ to SQL Column
 * attributes naming each database column, and hands the object to the SQLBuild helper for insert
 * and update. Deletion is logical: Borrar flags the row with estado_registro 'B' and records who
 * cancelled it and when. The static Obtener lists only rows still marked 'A', so a cancelled
 * certificate drops out of the list while staying in the table.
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
    ///         Table Name: mmt_certificacion
    ///     Fecha de la Clase:
    ///         25/03/2013 14:08:01
    /// </summary>
    [Table(Name = "MMT_CERTIFICACION")]
    public class MmtCertificacion
    {
        #region "Propiedades"

        /// <summary>
        ///     Propiedades para la tabla mmt_certificacion
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_CERTIFICACION", IsDbGenerated = false, DbType = "int")]
        public int IdCertificacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE_CERTIFICACION", IsDbGenerated = false, DbType = "string")]
        public string NombreCertificacion { get; set; }

        /// <summary>
        /// Unlike the other columns of this class, the entry user is marked UpdateCheck.Never.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_ANULACION", IsDbGenerated = false, DbType = "string")]
        public string UsuarioAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ANULACION", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAnulacion { get; set; }


        #endregion

        #region "Inicializar"

        /// <summary>
        /// Gives every property a non-null starting value: strings become empty and both dates
        /// become DateTime.MinValue, which stands for an unset date because DateTime cannot hold
        /// null.
        /// </summary>
        private void Inicializa()
        {
            IdCertificacion = 0;
            NombreCertificacion = String.Empty;
            UsuarioIngresa = String.Empty;
            UsuarioModifica = String.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = String.Empty;
            FechaAnulacion = DateTime.MinValue;
        }

        #endregion 

        public MmtCertificacion()
        {
            Inicializa();
        }


        #region "Metodos Insert, Update, Delete"

        public void Insertar()
        {
            // Passes true as the second argument, as MmtCompradorCertificacion does, while
            // MmtComprador, which assigns its own key from a sequence first, passes false.
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this, true);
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
            // The row stays in the table but gets estado_registro 'B', so Obtener, which filters
            // on 'A', no longer returns it. UsuarioAnulacion must be set before the call because
            // it is bound as the cancelling user, while the date comes from the database clock
            // through Sysdate.
            StringBuilder lSQLQuery = new StringBuilder();
            lSQLQuery.Append(" Update mmt_certificacion");
            lSQLQuery.Append(" set");
            lSQLQuery.Append(" estado_registro = 'B'");
            lSQLQuery.Append(" ,usuario_anulacion = :usuarioAnulacion");
            lSQLQuery.Append(" ,fecha_anulacion = Sysdate");
            lSQLQuery.Append(" where pk_certificacion = :idCertificacion ");
            DBCommand.SqlCommand(lSQLQuery.ToString()).AddParameter(":usuarioAnulacion", DbType.String, UsuarioAnulacion).AddParameter(":idCertificacion", DbType.Int32, IdCertificacion).ExecuteNonQuery();
        }


        #endregion

        #region "Queries"

        public static IEnumerable<MmtCertificacion> Obtener()
        {
            StringBuilder lSQLQuery = new StringBuilder();
            // Only the key and the name are selected, and the descending order on the name lists
            // certificates from Z to A.
            lSQLQuery.Append(" Select cp.pk_certificacion,");
            lSQLQuery.Append(" cp.nombre_certificacion");
            lSQLQuery.Append(" From mmt_certificacion cp"); 
            lSQLQuery.Append(" Where cp.estado_registro = 'A'");
            lSQLQuery.Append(" Order by cp.nombre_certificacion desc");
            return SQLBuild.Get<MmtCertificacion>(new MmtCertificacion(), lSQLQuery.ToString());
        }

        #endregion
    }
}
