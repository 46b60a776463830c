/*
 * Maps SEG_FORMULARIO rows to objects with Spanish and English descriptions, and hands each object
 * to SQLBuild for insert, update, delete or a list read.
 */
using System;
using System.Data.Linq.Mapping;
using SIE.Tools;
using System.Collections.Generic;

namespace Connecting.Core
{
    [Table(Name="SEG_FORMULARIO")]
    public class SegFormulario
    {
        [Column(Name="PK_FORMULARIO",DbType="int", IsPrimaryKey=true)]
        public Int32 Formulario { get; set; }

        [Column(Name = "NOMBRE_FORMULARIO", DbType = "string", IsPrimaryKey = false)]
        public String NombreFormulario { get; set; }

        [Column(Name = "descripcion_formulario", DbType = "string", IsPrimaryKey = false)]
        public String DescripcionFormulario { get; set; }

        /// <summary>
        /// UpdateCheck.Never keeps this column out of concurrency checks in the LINQ to SQL
        /// mapping.
        /// </summary>
        [Column(Name="USUARIO_INGRESA",DbType="string", IsPrimaryKey=false, UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(Name = "descripcion_formulario_en", DbType = "string", IsPrimaryKey = false)]
        public String DescripcionFormularioIngles { get; set; }

        /// <summary>
        /// Every mapped property is set here, so a new instance has zero and empty strings, never
        /// nulls.
        /// </summary>
        private void Inicializa()
        {
            Formulario = 0;
            NombreFormulario = "";
            UsuarioIngresa = "";
            DescripcionFormulario = "";
            DescripcionFormularioIngles = string.Empty;
        }

        public SegFormulario()
        {
            Inicializa();
        }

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
        /// No SQL text is passed, so the query comes entirely from SQLBuild.Get working from the
        /// blank template.
        /// </summary>
        public static List<SegFormulario> Obtener()
        {

            return SQLBuild.Get<SegFormulario>(new SegFormulario());
        }
    }
}
