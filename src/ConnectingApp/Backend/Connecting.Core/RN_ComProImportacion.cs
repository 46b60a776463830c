/*
 * Stores and reads a buyer's import records, one row per product, country and import type, in
 * MMT_COMPRADOR_IMPORTACION. The attributes map each property to a column. Insertar and Actualizar
 * hand the whole instance to SQLBuild, while Borrar and Obtener issue their own Oracle statements
 * through DBCommand. Borrar marks a row with estado_registro 'B' instead of deleting it, and
 * Obtener returns only rows still marked 'A', so a cancelled record drops out of later reads.
 * Obtener also joins the country table to fill NombrePais, which has no column mapping and is
 * filled only on read results.
 */
using SIE.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Text;

namespace Connecting.Core
{
    #region TABLE MAPPING

    [Table(Name = "MMT_COMPRADOR_IMPORTACION")]
    public class MmtCompradorImportacion
    {
        #region COLUMS MAPPING

        [Column(IsPrimaryKey = true, Name = "PK_IMPORTACION", IsDbGenerated = false, DbType = "int")]
        public int IdImportacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_PAIS", IsDbGenerated = false, DbType = "string")]
        public string IdPais { get; set; }

        [Column(IsPrimaryKey = false, Name = "FK_COMPRADOR", IsDbGenerated = false, DbType = "int")]
        public int IdComprador { get; set; }

        [Column(IsPrimaryKey = false, Name = "PRODUCTO", IsDbGenerated = false, DbType = "string")]
        public string Producto { get; set; }

        [Column(IsPrimaryKey = false, Name = "CANTIDAD", IsDbGenerated = false, DbType = "string")]
        public string Cantidad { get; set; }

        [Column(IsPrimaryKey = false, Name = "FRECUENCIA", IsDbGenerated = false, DbType = "string")]
        public string Frecuencia { get; set; }
        
        [Column(IsPrimaryKey = false, Name = "TIPO_IMPORTACION", IsDbGenerated = false, DbType = "string")]
        public string TipoImportacion { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string",UpdateCheck = System.Data.Linq.Mapping.UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_MODIFICA", IsDbGenerated = false, DbType = "string")]
        public string UsuarioModifica { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA_MODIFICA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime FechaModifica { get; set; }
        [Column(IsPrimaryKey = false, Name = "Proveedor", IsDbGenerated = false, DbType = "string")]
        public string Proveedor { get; set; }

        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// Not mapped to a column. Only Obtener fills it, from the country's descripcion, so a
        /// freshly built instance has it empty.
        /// </summary>
        public string NombrePais { get; set; }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Sets every string property to empty rather than null and FechaModifica to
        /// DateTime.MinValue, so a new instance holds a defined value in each property before the
        /// caller sets any.
        /// </summary>
        void Inicializa()
        {
            IdImportacion = 0;
            IdPais = string.Empty;
            IdComprador = 0;
            Cantidad = string.Empty;
            Frecuencia = string.Empty;
            TipoImportacion = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            Producto = string.Empty;
            Proveedor = string.Empty;
            NombrePais = string.Empty;
        }

        #endregion

        #region CONSTRUCTORS

        public MmtCompradorImportacion()
        {
            Inicializa();
        }

        #endregion

        #region MAP METHODS

        public void Insertar()
        {
            SIE.Tools.SQLBuild.ExecuteInsertStatement(this, true);
        }
        public void Actualizar()
        {
            SIE.Tools.SQLBuild.ExecuteUpdateStatement(this);
        }
        /// <summary>
        /// Borra un registro
        /// </summary>
        /// <param name="pUsuario"></param>
        public void Borrar(string pUsuario)
        {
            // Soft delete: the row stays in the table with estado_registro set to 'B', the given
            // user in usuario_anula and the database clock in fecha_anula. IdImportacion is the
            // only value read from this instance, so it must already hold the key of an existing
            // row. A null pUsuario is passed as an empty string.
            StringBuilder strCmd = new StringBuilder();
            strCmd.Append(" Update mmt_comprador_importacion");
            strCmd.Append(" set");
            strCmd.Append(" estado_registro = 'B'");
            strCmd.Append(" ,usuario_anula = :usuarioAnula");
            strCmd.Append(" ,fecha_anula = Sysdate");
            strCmd.Append(" where pk_importacion = :idImportacion ");
            DBCommand.SqlCommand(strCmd.ToString())
                .AddParameter(":usuarioAnula", DbType.String, pUsuario ?? string.Empty)
                .AddParameter(":idImportacion", DbType.Int32, IdImportacion)
                .ExecuteNonQuery();
        }

        /// <summary>
        /// Obtiene los registros de acuerdo al comprador y el tipo de importación
        /// </summary>
        /// <param name="pIdComprador"></param>
        /// <param name="pTipoImportacion"></param>
        /// <returns></returns>
        public static List<MmtCompradorImportacion> Obtener(int pIdComprador, String pTipoImportacion)
        {
            List<MmtCompradorImportacion> lstResultado = new List<MmtCompradorImportacion>();
            StringBuilder strCmd = new StringBuilder();

            // This is an implicit inner join with mmt_pais on fk_pais = pais, so an import whose
            // country code has no match in mmt_pais is left out of the result. The buyer id is
            // written into the statement text, while the import type is bound as :tipoImportacion,
            // with null bound as an empty string.
            strCmd.Append(" Select");
            strCmd.Append(" c.pk_importacion");
            strCmd.Append(" ,c.fk_pais");
            strCmd.Append(" ,c.fk_comprador");
            strCmd.Append(" ,c.producto");
            strCmd.Append(" ,c.cantidad");
            strCmd.Append(" ,c.frecuencia");
            strCmd.Append(" ,c.proveedor");
            strCmd.Append(" ,c.tipo_importacion");
            strCmd.Append(" ,p.descripcion NombrePais");
            strCmd.Append(" From mmt_comprador_importacion c, mmt_pais p");
            strCmd.Append(" Where c.fk_comprador = " + pIdComprador);
            strCmd.Append(" and c.estado_registro = 'A'");
            strCmd.Append(" and c.tipo_importacion = :tipoImportacion");
            strCmd.Append(" and c.fk_pais = p.pais");
            using (IDataReader reader = DBCommand.SqlCommand(strCmd.ToString())
                .AddParameter(":tipoImportacion", DbType.String, pTipoImportacion ?? string.Empty)
                .ExecuteReader())
            {
                while (reader.Read())
                {
                    // Each reader row becomes a new instance. The audit fields that are not
                    // selected (UsuarioIngresa, UsuarioModifica, FechaModifica) keep their
                    // Inicializa defaults.
                    MmtCompradorImportacion compradorImportacion = new MmtCompradorImportacion();

                    // Values are read by position, so indexes 0 to 8 must follow the order of the
                    // select list above. If the select were reordered, values would land in the
                    // wrong properties or Int32.Parse would fail on text.
                    compradorImportacion.IdImportacion = Int32.Parse(reader.GetValue(0).ToString());
                    compradorImportacion.IdPais = reader.GetValue(1).ToString();
                    compradorImportacion.IdComprador = Int32.Parse(reader.GetValue(2).ToString());
                    compradorImportacion.Producto = reader.GetValue(3).ToString();
                    compradorImportacion.Cantidad = reader.GetValue(4).ToString();
                    compradorImportacion.Frecuencia= reader.GetValue(5).ToString();
                    compradorImportacion.Proveedor = reader.GetValue(6).ToString();
                    compradorImportacion.TipoImportacion = reader.GetValue(7).ToString();
                    compradorImportacion.NombrePais = reader.GetValue(8).ToString();

                    lstResultado.Add(compradorImportacion);
                }
            }

            return lstResultado;
        }
        #endregion
    }

    #endregion

}
