/*
 * Maps MMT_MATERIAL rows, made up of a key, a name held in the property Material and the audit
 * columns, to objects that SQLBuild inserts, updates and deletes. The constructor sets strings to
 * empty and dates to DateTime.MinValue, so a new instance carries no nulls. Obtener fetches rows
 * through SQLBuild.Get with a template instance and returns them as a list ordered by Material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq.Mapping;
using SIE.Tools;

namespace Connecting.Core
{
    [Table(Name = "MMT_MATERIAL")]
    public class MmtMaterial
    {
        #region Propiedades
        [Column(IsPrimaryKey = true, Name = "PK_MATERIAL", IsDbGenerated = false, DbType = "Int32")]
        public int IdMaterial { get; set; }

        /// <summary>
        /// The NOMBRE column maps to a property named Material, not to one named after the column,
        /// so name sorting and display read this property.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public string Material { get; set; }

        /// <summary>
        /// UpdateCheck.Never, in the LINQ to SQL mapping model, keeps this column out of
        /// concurrency checks on update.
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

        #region Metodos

        private void Inicializa()
        {
            IdMaterial = 0;
            Material = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
        }

        #endregion

        #region Constructores

        public MmtMaterial()
        {
            Inicializa();
        }
        #endregion

        #region Acciones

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
        public static List<MmtMaterial> Obtener()
        {
            // Sorting is done in memory with the default culture-sensitive string comparer. ToList
            // gives callers a materialised list, so enumerating it twice runs nothing again.
            return SQLBuild.Get<MmtMaterial>(new MmtMaterial()).OrderBy(p => p.Material).ToList();
        }

        #endregion

    }

}
