using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using SIE.Tools;
using SIE.DataAccess;

namespace Connecting.Core{
    /// <summary>
    /// Tabla: MMT_PROVEEDOR
    /// </summary>
    [Table(Name="MMT_PROVEEDOR")]
    public class MmtProveedor{
        /// <summary>
        /// Atributo que representa a la columna IdProveedor:
        /// Campo ID Tipo
        /// PK_PROVEEDOR NUMBER(10)		PRIMARY KEY
        /// </summary>
        [Column(IsPrimaryKey=true,Name="PK_PROVEEDOR",IsDbGenerated=false,DbType="Int32")]
        public Int32 IdProveedor {get;set;}

        /// <summary>
        /// Atributo que representa a la columna Proveedor:
        /// Campo ID Tipo
        /// NOMBRE VARCHAR2(200)		NOT NULL
        /// </summary>
        [Column(IsPrimaryKey=false,Name="NOMBRE",IsDbGenerated=false,DbType="string")]
        public String Proveedor {get;set;}

        /// <summary>
        /// Atributo que representa a la columna UsuarioIngresa:
        /// Campo ID Tipo
        /// USUARIO_INGRESA VARCHAR2(50)	NOT NULL
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_INGRESA",IsDbGenerated=false,DbType="string",UpdateCheck=UpdateCheck.Never)]
        public String UsuarioIngresa {get;set;}

        /// <summary>
        /// Atributo que representa a la columna UsuarioModifica:
        /// Campo ID Tipo
        /// USUARIO_MODIFICA VARCHAR2(50)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_MODIFICA",IsDbGenerated=false,DbType="string")]
        public String UsuarioModifica {get;set;}

        /// <summary>
        /// Atributo que representa a la columna FechaModifica:
        /// Campo ID Tipo
        /// FECHA_MODIFICA DATE
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FECHA_MODIFICA",IsDbGenerated=false,DbType="datetime")]
        public DateTime FechaModifica {get;set;}
        /// <summary>
        /// Atributo que representa a la columna UsuarioAnulacion:
        /// Campo ID Tipo
        /// USUARIO_ANULA VARCHAR2(50)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_ANULA",IsDbGenerated=false,DbType="string")]
        public String UsuarioAnulacion {get;set;}

        /// <summary>
        /// Atributo que representa a la columna FechaAnulacion:
        /// Campo ID Tipo
        /// FECHA_ANULA DATE
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FECHA_ANULA",IsDbGenerated=false,DbType="datetime")]
        public DateTime FechaAnulacion {get;set;}
        /// <summary>
        /// Metodo que inicializa las entidades
        /// </summary>
        private void Inicializa(){
            this.IdProveedor = 0;
            this.Proveedor = string.Empty;
            this.UsuarioIngresa = string.Empty;
            this.UsuarioModifica = string.Empty;
            this.FechaModifica = DateTime.MinValue;
            this.UsuarioAnulacion = string.Empty;
            this.FechaAnulacion = DateTime.MinValue;
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public MmtProveedor(){
            Inicializa();
        }

        /// <summary>
        /// Insertar los datos en la tabla MMT_PROVEEDOR, llenando todos los campos
        /// </summary>
        public void Insertar(){
            SQLBuild.ExecuteInsertStatement(this,true);
        }
        /// <summary>
        /// Actualizar los datos en la tabla MMT_PROVEEDOR, actualizando todos los campos
        /// </summary>
        public void Actualizar(){
            SQLBuild.ExecuteUpdateStatement(this);
        }
        /// <summary>
        /// Borrar el registro
        /// </summary>
        public void Borrar(){
            SQLBuild.ExecuteDeleteStatement(this);
        }

        /// <summary>
        /// Obtiene los Proveedores
        /// </summary>
        /// <returns>Lista de Proveedores</returns>
        public static List<MmtProveedor> Obtener()
        {
            return SQLBuild.Get<MmtProveedor>(new MmtProveedor()).OrderBy(p => p.Proveedor).ToList();
        }
    }
}
