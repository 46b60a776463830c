/*
 * Maps rows of MMT_BITACORA_ACCESO, each a profile id, a date and an access type, through LINQ
 * mapping attributes, and passes itself to SQLBuild to read or insert them.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using SIE.Tools; 

namespace Connecting.Core
{
    [Table(Name = "MMT_BITACORA_ACCESO")]
    public class BitacoraAcceso
    {
        [Column(IsPrimaryKey = false, Name = "ID_PERFIL", IsDbGenerated = false, DbType = "int")]
        public int IdPerfil { get; set; }

        [Column(IsPrimaryKey = false, Name = "FECHA", IsDbGenerated = false, DbType = "datetime")]
        public DateTime Fecha { get; set; }
        
        [Column(IsPrimaryKey = false, Name = "TIPO_ACCESO", IsDbGenerated = false, DbType = "string")]
        public string TipoAcceso { get; set; }

        #region MÉTODOS

        public IEnumerable<BitacoraAcceso> Get()
        {
            // The lookup is given a new, unpopulated instance, and its result is returned as is.
            return SQLBuild.Get<BitacoraAcceso>(new BitacoraAcceso());
        }

        public void Insertar()
        {
            SQLBuild.ExecuteInsertStatement(this, true);
        }
        #endregion MÉTODOS
    }
}
