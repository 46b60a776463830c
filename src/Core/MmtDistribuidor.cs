/*
 * Maps MMT_DISTRIBUIDOR rows, including contact data and modification and annulment audit columns,
 * to objects whose persistence goes through SQLBuild. Inicializa, called from the constructor,
 * sets every string to empty and both dates to DateTime.MinValue, so no mapped property starts as
 * null. Insertar, Actualizar and Borrar each pass the whole instance to SQLBuild. Obtener asks
 * SQLBuild.Get for rows using a template instance and sorts them by name in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq.Mapping;
using SIE.Tools;

namespace Connecting.Core
{
    [Table(Name = "MMT_DISTRIBUIDOR")]
    public class MmtDistribuidor
    {
        #region Propiedades
        [Column(IsPrimaryKey = true, Name = "PK_DISTRIBUIDOR", IsDbGenerated = false, DbType = "Int32")]
        public int IdDistribuidor { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public string NombreDistribuidor { get; set; }

        [Column(IsPrimaryKey = false, Name = "TELEFONO", IsDbGenerated = false, DbType = "string")]
        public string Telefono { get; set; }

        [Column(IsPrimaryKey = false, Name = "DIRECCION", IsDbGenerated = false, DbType = "string")]
        public string Direccion { get; set; }

        [Column(IsPrimaryKey = false, Name = "EMAIL", IsDbGenerated = false, DbType = "string")]
        public string Email { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_ANULA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioAnulacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_ANULA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaAnulacion { get; set; }

        /// <summary>
        /// Only this column carries UpdateCheck.Never, which in the LINQ to SQL mapping model
        /// excludes it from concurrency checks on update.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        #endregion

        #region Metodos

        private void Inicializa()
        {
            IdDistribuidor = 0;
            NombreDistribuidor = string.Empty;
            Telefono = string.Empty;
            Direccion = string.Empty;
            Email = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
            UsuarioIngresa = string.Empty;
        }

        #endregion

        #region Constructores

        public MmtDistribuidor()
        {
            Inicializa();
        }
        #endregion

        #region Acciones

        public void Insertar()
        {
            // Unlike the insert in MmtDisponibilidad, this call passes an extra true argument, as
            // the Empresas, Material and Nota inserts also do.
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
        public static List<MmtDistribuidor> Obtener()
        {
            // OrderBy runs after SQLBuild.Get returns, using the default culture-sensitive string
            // comparer, and it is stable, so rows with equal names keep their returned order.
            // ToList materialises the result, so callers can index it and enumerate it more than
            // once.
            return SQLBuild.Get<MmtDistribuidor>(new MmtDistribuidor()).OrderBy(p => p.NombreDistribuidor).ToList();
        }

        #endregion

    }


}
