/*
 * Stores notes tied to a profile id in MMT_NOTA and resolves that id to a display name. Notes are
 * saved, changed and removed by passing the instance to SQLBuild. Obtener builds a SELECT of one
 * profile's rows whose estado_registro is 'A', oldest first by fecha_ingresa. ObtenerNombrePerfil
 * looks up the same id among partners joined to CRM data by NIT and among buyers, and returns the
 * value found or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Linq.Mapping;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core
{
    [Table(Name = "MMT_NOTA")]
    public class MmtNota
    {
        #region Propiedades

        [Column(IsPrimaryKey = true, Name = "PK_NOTA", IsDbGenerated = false, DbType = "int")]
        public int IdNota { get; set; }

        [Column(IsPrimaryKey = false, Name = "DESCRIPCION", IsDbGenerated = false, DbType = "string")]
        public string Descripcion { get; set; }

        [Column(IsPrimaryKey = false, Name = "USUARIO_INGRESA", IsDbGenerated = false, DbType = "string", UpdateCheck = UpdateCheck.Never)]
        public string UsuarioIngresa { get; set; }

        [Column(IsPrimaryKey = false, Name = "ID_PERFIL", IsDbGenerated = false, DbType = "int")]
        public int IdPerfil { get; set; }

        /// <summary>
        /// Inicializa does not set FechaIngresa, so a new instance holds default(DateTime), which
        /// equals DateTime.MinValue, until a caller or a read assigns it.
        /// </summary>
        [Column(IsPrimaryKey = false, Name = "FECHA_INGRESA", IsDbGenerated = false, DbType = "datetime", IsDiscriminator = true)]
        public DateTime FechaIngresa { get; set; }

        #endregion

        #region Metodos

        private void Inicializa()
        {
            IdNota = 0;
            Descripcion = string.Empty;
            UsuarioIngresa = string.Empty;
            IdPerfil = 0;
        }

        #endregion

        #region Constructores

        public MmtNota()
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
        /// <summary>
        /// Obtenemos las notas activas de un perfil
        /// </summary>
        public static IEnumerable<MmtNota> Obtener(int pIdPerfil)
        {
            StringBuilder consulta = new StringBuilder();

            consulta.Append(" Select pk_nota");
            consulta.Append(" ,descripcion");
            consulta.Append(" ,id_perfil");
            consulta.Append(" ,usuario_ingresa");
            consulta.Append(" ,fecha_ingresa");
            consulta.Append(" From mmt_nota");
            consulta.Append(" Where estado_registro = 'A'");
            // The id is concatenated into the text, so a pIdPerfil of 12 yields " And id_perfil =
            // 12". With the ascending order, the earliest note comes first in the sequence.
            consulta.Append(" And id_perfil =  " + pIdPerfil);
            consulta.Append(" Order by fecha_ingresa asc");
            return SQLBuild.Get<MmtNota>(new MmtNota(), consulta.ToString());
        }

        /// <summary>
        /// Obtenemos el nombre del perfil del Comprador o Productor 
        /// </summary>
        /// <param name="pIdPerfil">int id del comprador o productor</param>
        /// <returns>String</returns>
        public static string ObtenerNombrePerfil(int pIdPerfil)
        {
            StringBuilder sql = new StringBuilder();

            //-- Ubicamos el Productor Si existe lo mostramos
            //-- Si no existe el productor ubicamos al comprador y mostramos
            sql.Append(" Select nombre_comercial");
            sql.Append(" From mmt_socio s, mmt_socio_crm crm");
            sql.Append(" Where s.pk_socio = " + pIdPerfil);
            sql.Append(" And s.nit = crm.nit");
            // UNION drops duplicate rows and names the single result column after the first
            // branch, nombre_comercial. An id that exists both as pk_socio and as pk_comprador can
            // still yield two different rows.
            sql.Append(" union");
            sql.Append(" Select nombre_empresa");
            sql.Append(" From mmt_comprador");
            sql.Append(" Where pk_comprador =  " + pIdPerfil);

            //-- Retornamos la descripcion 
            Object obj = DBCommand.SqlCommand(sql.ToString()).ExecuteScalar();
            // ExecuteScalar takes the first column of the first row, and the query has no ORDER BY
            // to fix which branch supplies that row when both match. A null becomes an empty
            // string, so callers always receive a string.
            if (obj == null)
            {
                //-- No existe descripcion
                return String.Empty;
            }
            else
            {
                //-- Retornamos Descripcion
                return obj.ToString();
            }
        }


        #endregion

    }

}
