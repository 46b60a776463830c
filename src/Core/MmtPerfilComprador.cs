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
    /// Tabla: MMT_PERFIL_COMPRADOR
    /// </summary>
    [Table(Name="MMT_PERFIL_COMPRADOR")]
    public class MmtPerfilComprador{
        /// <summary>
        /// Atributo que representa a la columna IdPerfilComprador:
        /// Campo ID Tipo
        /// PK_PERFIL_COMPRADOR NUMBER(22)		PRIMARY KEY
        /// </summary>
        [Column(IsPrimaryKey=true,Name="PK_PERFIL_COMPRADOR",IsDbGenerated=false,DbType="int")]
        public int IdPerfilComprador {get;set;}

        /// <summary>
        /// Atributo que representa a la columna Descripcion:
        /// Campo ID Tipo
        /// Descripcion	VARCHAR2(150)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="DESCRIPCION",IsDbGenerated=false,DbType="string")]
        public String Descripcion {get;set;}

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public MmtPerfilComprador(){
            IdPerfilComprador = 0;
            Descripcion = string.Empty;
        }
        public static IEnumerable<MmtPerfilComprador> Obtener()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select pk_perfil_comprador");
            sbSql.Append(" ,descripcion");
            sbSql.Append(" From mmt_perfil_comprador");
            sbSql.Append(" Where estado_registro = 'A'");

            return SQLBuild.Get<MmtPerfilComprador>(new MmtPerfilComprador(), sbSql.ToString());

        }
    }
}
