using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core{
    /// <summary>
    /// Tabla: MMT_PAIS
    /// </summary>
    [Table(Name="MMT_PAIS")]
    public class MmtPais{
        /// <summary>
        /// Atributo que representa a la columna PAIS:
        /// Campo ID Tipo Oracle DB
        /// PAIS CHAR(5)
        /// </summary>
        [Column(IsPrimaryKey=true,Name="PAIS",IsDbGenerated=false,DbType="string")]
        public String IdPais {get;set;}

        /// <summary>
        /// Atributo que representa a la columna DESCRIPCION:
        /// Campo ID Tipo Oracle DB
        /// DESCRIPCION Varchar2(150)
        ///	DESCRIPCION VARCHAR2(150)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="DESCRIPCION",IsDbGenerated=false,DbType="string")]
        public String NombrePais {get;set;}

        /// <summary>
        /// Atributo que representa a la columna USUARIO_INGRESA:
        /// Campo ID Tipo Oracle DB
        /// USUARIO_INGRESA Varchar2(50)
        ///	USUARIO_INGRESA VARCHAR2(50) NOT NULL
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_INGRESA",IsDbGenerated=false,DbType="string",UpdateCheck=UpdateCheck.Never)]
        public String UsuarioIngresa {get;set;}

        /// <summary>
        /// Atributo que representa a la columna USUARIO_MODIFICA:
        /// Campo ID Tipo Oracle DB
        /// USUARIO_MODIFICA Varchar2(50)
        ///	USUARIO_MODIFICA VARCHAR2(50)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_MODIFICA",IsDbGenerated=false,DbType="string")]
        public String UsuarioModifica {get;set;}

        /// <summary>
        /// Atributo que representa a la columna FECHA_MODIFICA:
        /// Campo ID Tipo Oracle DB
        /// FECHA_MODIFICA Date
        ///	FECHA_MODIFICA DATE
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FECHA_MODIFICA",IsDbGenerated=false,DbType="datetime")]
        public DateTime FechaModifica {get;set;}

        /// <summary>
        /// Metodo que inicializa las entidades
        /// </summary>
        private void Inicializa(){
            IdPais = string.Empty;
            NombrePais = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public MmtPais(){
            Inicializa();
        }

        /// <summary>
        /// Insertar los datos en la tabla MMT_PAIS, llenando todos los campos
        /// </summary>
        public void Insertar(){
            SQLBuild.ExecuteInsertStatement(this,false);
        }
        /// <summary>
        /// Actualizar los datos en la tabla MMT_PAIS, actualizando todos los campos
        /// </summary>
        public void Actualizar()
        {
            SQLBuild.ExecuteUpdateStatement(this);
        }
        /// <summary>
        /// Borrar el registro
        /// </summary>
        public void Borrar(String pUsuario)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Update mmt_pais");
            sbSql.Append(" set");
            sbSql.Append(" estado_registro = 'B'");
            sbSql.Append(" ,usuario_anula = :usuario");
            sbSql.Append(" ,fecha_anula = Sysdate");
            sbSql.Append(" where pais = :idpais ");

            DBCommand.SqlCommand(sbSql.ToString())
                .AddParameter(":usuario", DbType.String, pUsuario ?? string.Empty)
                .AddParameter(":idpais", DbType.String, IdPais)
                .ExecuteNonQuery();
        }


        /// <summary>
        /// Metodo que retorna los Paises vigentes
        /// </summary>
        /// <returns>colleccion con paises</returns>
        public static IEnumerable<MmtPais> Obtener()
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.Append(" Select cp.pais,");
            sbSql.Append(" cp.descripcion");
            sbSql.Append(" From mmt_pais cp");
            sbSql.Append(" Where cp.estado_registro = 'A'");
            sbSql.Append(" Order by cp.descripcion");

            return SQLBuild.Get<MmtPais>(new MmtPais(), sbSql.ToString());
        }

        /// <summary>
        /// Pone al pais vigente
        /// </summary>
        public void Activar()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Update mmt_pais");
            sbSql.Append(" Set estado_registro = 'A'");
            sbSql.Append(" Where pais = :idPais");

            DBCommand.SqlCommand(sbSql.ToString())
                .AddParameter(":idPais", DbType.String, IdPais)
                .ExecuteNonQuery();

        }

        /// <summary>
        /// Verifica si existe algun registro
        /// que haya sido marcado como anulado
        /// </summary>
        /// <returns>true si retorna filas y false de lo contrario</returns>
        public Boolean ExisteAnulado()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Select count(1)");
            sbSql.Append(" From mmt_pais");
            sbSql.Append(" Where pais = :idPais");
            sbSql.Append(" And estado_registro = 'B'");

            Int32 total = Int32.Parse(DBCommand.SqlCommand(sbSql.ToString())
                .AddParameter(":idPais", DbType.String, IdPais)
                .ExecuteScalar().ToString());

            if (total > 0) return true;

            return false;
        }
    }
}
