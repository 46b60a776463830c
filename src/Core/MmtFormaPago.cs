/*
 * Maps the MMT_FORMA_PAGO table to an entity that carries its own database actions. A new instance
 * starts from the defaults set in Inicializa. Insertar and Actualizar hand the whole entity to
 * SQLBuild, while Borrar and Obtener run hand-written SQL through DBCommand with :name parameters.
 * Borrar keeps the row but marks estado_registro as 'B', and Obtener returns only rows marked 'A',
 * so a row passed to Borrar drops out of later Obtener results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
    [Table(Name = "MMT_FORMA_PAGO")]
    public class MmtFormaPago
    {
        #region Propiedades
        [Column(IsPrimaryKey = true, Name = "PK_FORMA_PAGO", IsDbGenerated = false, DbType = "Int32")]
        public int IdFormaPago { get; set; }

        [Column(IsPrimaryKey = false, Name = "NOMBRE", IsDbGenerated = false, DbType = "string")]
        public string FormaPago { get; set; }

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

        /// <summary>
        /// Gives every property a non-null starting value: strings empty, the key 0 and both dates
        /// DateTime.MinValue. Obtener relies on this, since it only assigns a date when the column
        /// is not NULL, so MinValue stands for a missing date.
        /// </summary>
        private void Inicializa()
        {
            IdFormaPago = 0;
            FormaPago = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
        }

        #endregion

        #region Constructores

        public MmtFormaPago()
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

        /// <summary>
        /// Soft delete keyed on IdFormaPago. Only UsuarioAnulacion is taken from the entity, and a
        /// null value is sent as an empty string. The date comes from the database's Sysdate, and
        /// FechaAnulacion on the object is left unchanged.
        /// </summary>
        public void Borrar()
        {
            StringBuilder query = new StringBuilder();
            query.Append(" Update mmt_forma_pago");
            query.Append(" set");
            query.Append(" estado_registro = 'B'");
            query.Append(" ,usuario_anulacion = :usuarioAnulacion");
            query.Append(" ,fecha_anulacion = Sysdate");
            query.Append(" where pk_forma_pago = :idFormaPago ");

            SIE.DataAccess.DBCommand.SqlCommand(query.ToString())
                .AddParameter(":usuarioAnulacion", DbType.String, this.UsuarioAnulacion ?? string.Empty)
                .AddParameter(":idFormaPago", DbType.Int32, IdFormaPago).ExecuteNonQuery();
        }

       

        public static List<MmtFormaPago> Obtener()
        {


            List<MmtFormaPago> lstEntity = new List<MmtFormaPago>();

            StringBuilder sql = new StringBuilder();

            sql.Append(" Select");
            sql.Append(" sa.pk_forma_pago");
            sql.Append(" ,sa.nombre");
            sql.Append(" ,sa.usuario_ingresa");
            sql.Append(" ,sa.usuario_modifica");
            sql.Append(" ,sa.fecha_modifica");
            sql.Append(" ,sa.usuario_anulacion");
            sql.Append(" ,sa.fecha_anulacion");
            sql.Append(" From mmt_forma_pago sa");
            sql.Append(" where estado_registro = 'A'");

            // Columns are read by position, so the indexes 0 to 6 below must follow the order of
            // the Select list, and adding or moving a column means renumbering them.
            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).ExecuteReader())
            {
                while (dr.Read())
                {
                    MmtFormaPago tmpEntidad = new MmtFormaPago();
                    // The key goes through its string form, so a NULL key would become an empty
                    // string, which int.Parse rejects with an exception.
                    tmpEntidad.IdFormaPago = int.Parse(dr.GetValue(0).ToString());
                    // For NULL text columns DBNull's ToString gives an empty string, so these
                    // properties are never null after loading.
                    tmpEntidad.FormaPago = dr.GetValue(1).ToString();
                    tmpEntidad.UsuarioIngresa = dr.GetValue(2).ToString();
                    tmpEntidad.UsuarioModifica = dr.GetValue(3).ToString();

                    // A NULL date keeps the MinValue from the constructor; otherwise the value is
                    // parsed from its string form using the current culture.
                    if (!dr.IsDBNull(4))
                    {
                        tmpEntidad.FechaModifica = DateTime.Parse(dr.GetValue(4).ToString());
                    }

                    tmpEntidad.UsuarioAnulacion = dr.GetValue(5).ToString();

                    if (!dr.IsDBNull(6))
                    {
                        tmpEntidad.FechaAnulacion = DateTime.Parse(dr.GetValue(6).ToString());
                    }

                    lstEntity.Add(tmpEntidad);
                }
            }

            return lstEntity;
        }

        #endregion

    }

}
