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
    /// Tabla: MMT_PLAZO_CREDITO
    /// </summary>
    [Table(Name="MMT_PLAZO_CREDITO")]
    public class MmtPlazoCredito{
        /// <summary>
        /// Atributo que representa a la columna PK_PLAZO_CREDITO:
        /// PK_PLAZO_CREDITO	NUMBER(10)
        /// </summary>
        [Column(IsPrimaryKey=true,Name="PK_PLAZO_CREDITO",IsDbGenerated=false,DbType="Int32")]
        public Int32 IdPlazoCredito {get;set;}

        /// <summary>
        /// Atributo que representa a la columna NOMBRE:
        /// NOMBRE	VARCHAR2(150)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="NOMBRE",IsDbGenerated=false,DbType="string")]
        public String PlazoCredito {get;set;}

        /// <summary>
        /// Atributo que representa a la columna USUARIO_INGRESA:
        /// USUARIO_INGRESA	VARCHAR2(50)	NOT NULL
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_INGRESA",IsDbGenerated=false,DbType="string",UpdateCheck=UpdateCheck.Never)]
        public String UsuarioIngresa {get;set;}

        /// <summary>
        /// Atributo que representa a la columna USUARIO_MODIFICA:
        /// USUARIO_MODIFICA	VARCHAR2(50)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_MODIFICA",IsDbGenerated=false,DbType="string")]
        public String UsuarioModifica {get;set;}

        /// <summary>
        /// Atributo que representa a la columna FECHA_MODIFICA:
        /// FECHA_MODIFICA	DATE
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FECHA_MODIFICA",IsDbGenerated=false,DbType="datetime")]
        public DateTime FechaModifica {get;set;}

        /// <summary>
        /// Atributo que representa a la columna USUARIO_ANULACION:
        /// USUARIO_ANULACION	VARCHAR2(50)
        /// </summary>
        [Column(IsPrimaryKey=false,Name="USUARIO_ANULACION",IsDbGenerated=false,DbType="string")]
        public String UsuarioAnulacion {get;set;}

        /// <summary>
        /// Atributo que representa a la columna FECHA_ANULACION:
        /// FECHA_ANULACION	DATE
        /// </summary>
        [Column(IsPrimaryKey=false,Name="FECHA_ANULACION",IsDbGenerated=false,DbType="datetime")]
        public DateTime FechaAnulacion {get;set;}

        public Boolean FormaPagoSeleccionada { get; set; }

        /// <summary>
        /// Metodo que inicializa las entidades
        /// </summary>
        private void Inicializa(){
            IdPlazoCredito = 0;
            PlazoCredito = string.Empty;
            UsuarioIngresa = string.Empty;
            UsuarioModifica = string.Empty;
            FechaModifica = DateTime.MinValue;
            UsuarioAnulacion = string.Empty;
            FechaAnulacion = DateTime.MinValue;
            FormaPagoSeleccionada = false;
        }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public MmtPlazoCredito(){
            Inicializa();
        }

        /// <summary>
        /// Insertar los datos en la tabla MMT_PLAZO_CREDITO, llenando todos los campos
        /// </summary>
        public void Insertar(){
            SQLBuild.ExecuteInsertStatement(this,true);
        }
        /// <summary>
        /// Actualizar los datos en la tabla MMT_PLAZO_CREDITO, actualizando todos los campos
        /// </summary>
        public void Actualizar(){
            SQLBuild.ExecuteUpdateStatement(this);
        }
        /// <summary>
        /// Borrar el registro de la tabla
        /// </summary>
        public void Borrar()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Update mmt_plazo_credito");
            sbSql.Append(" set");
            sbSql.Append(" estado_registro = 'B'");
            sbSql.Append(" ,usuario_anulacion = :usuarioAnulacion");
            sbSql.Append(" ,fecha_anulacion = Sysdate");
            sbSql.Append(" where pk_plazo_credito = :idPlazoCredito ");

            DBCommand.SqlCommand(sbSql.ToString())
                .AddParameter(":usuarioAnulacion", DbType.String, UsuarioAnulacion ?? string.Empty)
                .AddParameter(":idPlazoCredito", DbType.Int32, IdPlazoCredito)
                .ExecuteNonQuery();
        }

        /// <summary>
        /// Retorna todos los plazos de Credito
        /// </summary>
        /// <returns>coleccion de plazos de credito</returns>
        public static List<MmtPlazoCredito> Obtener()
        {
            List<MmtPlazoCredito> lpc = new List<MmtPlazoCredito>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" Select");
            sbSql.Append(" sa.pk_plazo_credito");
            sbSql.Append(" ,sa.nombre");
            sbSql.Append(" ,sa.usuario_ingresa");
            sbSql.Append(" ,sa.usuario_modifica");
            sbSql.Append(" ,sa.fecha_modifica");
            sbSql.Append(" ,sa.usuario_anulacion");
            sbSql.Append(" ,sa.fecha_anulacion");
            sbSql.Append(" From mmt_plazo_credito sa");            
            sbSql.Append(" where estado_registro = 'A'");
            
            using (IDataReader reader = DBCommand.SqlCommand(sbSql.ToString()).ExecuteReader())
            {
                while (reader.Read())
                {
                    MmtPlazoCredito obj = new MmtPlazoCredito();

                    obj.IdPlazoCredito = Int32.Parse(reader.GetValue(0).ToString());
                    obj.PlazoCredito = reader.GetValue(1).ToString();
                    obj.UsuarioIngresa = reader.GetValue(2).ToString();
                    obj.UsuarioModifica = reader.GetValue(3).ToString();
                    
                    if (!reader.IsDBNull(4))
                    {
                        obj.FechaModifica = DateTime.Parse(reader.GetValue(4).ToString());
                    }
                    
                    obj.UsuarioAnulacion = reader.GetValue(5).ToString();
                    if (!reader.IsDBNull(6))
                    {
                        obj.FechaAnulacion = DateTime.Parse(reader.GetValue(6).ToString());
                    }
                    
                    obj.FormaPagoSeleccionada = false;
                    
                    lpc.Add(obj);
                }
            }
            return lpc;
        }
    }
}
