/*
 * Maps rows of MMT_DISPONIBILIDAD to objects through LINQ to SQL mapping attributes and hands each
 * instance to SQLBuild for insert, update and delete. The constructor runs Inicializa first, so a
 * new instance holds empty strings and DateTime.MinValue rather than nulls before callers set
 * values. Obtener builds its own SELECT of only the key and name columns, keeps rows whose
 * estado_registro is 'A', and passes that text with a template instance to SQLBuild.Get.
 */
using System;
using System.Data.Linq.Mapping;
using SIE.Tools;
using System.Text;
using SIE.DataAccess;
using System.Collections.Generic;

namespace Connecting.Core
{
    [Table(Name = "MMT_DISPONIBILIDAD")]
    public class MmtDisponibilidad
    {
        #region Propiedades

        [Column(IsPrimaryKey = true, Name = "PK_DISPONIBILIDAD", IsDbGenerated = false, DbType = "int")]
        public int IdDisponibilidad { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE_DISPONIBILIDAD", IsDbGenerated = false, DbType = "string")]
        public string NombreDisponibilidad { get; set; }

        /// <summary>
        /// UpdateCheck.Never, in the LINQ to SQL mapping model, leaves this column out of
        /// optimistic concurrency checks on update.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }

        #endregion

        #region Metodos

        private void Inicializa()
        {
            IdDisponibilidad = 0;
            NombreDisponibilidad = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            // DateTime is a value type and cannot hold null, so MinValue is the empty value this
            // class starts with.
            FechaModifica = DateTime.MinValue;
        }

        #endregion

        #region Constructores

        public MmtDisponibilidad()
        {
            Inicializa();
        }
        #endregion

        #region Acciones

        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this);
        }

        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }

        public void Borrar()
        {
            SQLBuild.ExecuteDeleteStatement(this);
        }
        /// <summary>
        /// Obtenemos todas las disponibilidades activas
        /// </summary>
        public static IEnumerable<MmtDisponibilidad> Obtener()
        {
            StringBuilder consulta = new StringBuilder();

            consulta.Append(" select pk_disponibilidad");
            consulta.Append(" ,nombre_disponibilidad");
            consulta.Append(" From MMT_DISPONIBILIDAD");
            // estado_registro is not mapped on this class, so the active-row filter lives only in
            // this query text. Each fragment starts with a space so the appended pieces stay
            // apart, giving for example "... From MMT_DISPONIBILIDAD Where estado_registro = 'A'".
            consulta.Append(" Where estado_registro = 'A'");
            return SQLBuild.Get<MmtDisponibilidad>(new MmtDisponibilidad(), consulta.ToString());
        }
        #endregion

    }


}
