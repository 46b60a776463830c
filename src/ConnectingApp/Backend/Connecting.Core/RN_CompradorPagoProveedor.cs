/*
 * Maps the MMT_COMPRADOR_PAGO_PROVEEDOR table, whose rows link a buyer, a provider, a payment form
 * and a credit term, and delegates every write to SQLBuild. Unlike the import and credit-term
 * mappings, Borrar removes the row through ExecuteDeleteStatement rather than marking it. Insertar
 * passes false as the second argument where those mappings pass true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SIE.Tools;
using System.Data.Linq.Mapping;

namespace Connecting.Core
{
    [Table(Name = "MMT_COMPRADOR_PAGO_PROVEEDOR")]
    public class MmtCompradorPagoProveedor
    {
        #region COLUMS MAPPING

        /// <summary>
        /// IsDbGenerated is false, so the caller assigns IdPagoProveedor before Insertar.
        /// </summary>
        [Column(IsPrimaryKey = true, Name = "PK_PAGO_PROVEEDOR", IsDbGenerated = false, DbType = "int")]
        public int IdPagoProveedor { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_FORMA_PAGO", IsDbGenerated = false, DbType = "int")]
        public int IdFormaPago { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PROVEEDOR", IsDbGenerated = false, DbType = "int")]
        public int IdProveedor { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PLAZO_CREDITO", IsDbGenerated = false, DbType = "int")]
        public int IdPlazoCredito { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string",UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_ANULA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ANULA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAnulacion { get; set; }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Zeroes every id and empties the audit strings, so an instance never starts with null
        /// strings; both dates start at DateTime.MinValue until set.
        /// </summary>
        void Inicializa()
        {
            IdPagoProveedor = 0;
            IdFormaPago = 0;
            IdComprador = 0;
            IdProveedor = 0;
            IdPlazoCredito = 0;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
        }
        #endregion

        #region CONSTRUCTORS
        public MmtCompradorPagoProveedor()
        {
            Inicializa();
        }
        #endregion
        #region MAP METHODS
        public void Insertar()
        {
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this, false);
        }
        public void Actualizar()
        {
            SIE.Tools.SQLBuild.ExecuteUpdateStatement(this);
        }
        public void Borrar()
        {
            SIE.Tools.SQLBuild.ExecuteDeleteStatement(this);
        }

        public static List<MmtCompradorPagoProveedor> Obtener()
        {
            // Passes a freshly initialised instance to SQLBuild.Get and sorts the returned rows in
            // memory by IdComprador, so each buyer's records come out together. Because OrderBy is
            // stable, rows for the same buyer keep the order SQLBuild returned them in.
            return SQLBuild.Get<MmtCompradorPagoProveedor>(new MmtCompradorPagoProveedor()).OrderBy(p => p.IdComprador).ToList();
        }

        #endregion
    }
}
