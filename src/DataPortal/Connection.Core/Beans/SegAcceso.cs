/*
 * Maps rows of SEG_ACCESO, which links a form, a role and a menu, to objects that SQLBuild can
 * insert, update and delete. The static query joins SEG_FORMULARIO and lists the non-root forms a
 * role may reach under one menu. The name, description and image-path properties are filled from
 * that join.
 */
using System;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using SIE.Tools;
using System.Text;

namespace Connecting.Core
{
    [Table(Name="SEG_ACCESO")]
    public class SegAcceso
    {
        /// <summary>
        /// The three key columns together make up the primary key, so one row is one (form, role,
        /// menu) triple.
        /// </summary>
        [Column(Name="PK_FK_FORMULARIO",DbType="int", IsPrimaryKey=true)]
        public Int32 IdFormulario { get; set; }

        [Column(Name="PK_FK_ROL",DbType="int", IsPrimaryKey=true)]
        public Int32 IdRol { get; set; }

        [Column(Name="PK_FK_MENU",DbType="int", IsPrimaryKey=true)]
        public Int32 IdMenu { get; set; }

        /// <summary>
        /// In the LINQ to SQL mapping, UpdateCheck.Never leaves this column out of update
        /// concurrency checks.
        /// </summary>
        [Column(Name="USUARIO_INGRESA",DbType="string", IsPrimaryKey=false, UpdateCheck = UpdateCheck.Never)]
        public String UsuarioIngresa { get; set; }

        [Column(Name = "NOMBRE_FORMULARIO", DbType = "string", IsPrimaryKey = false, IsDiscriminator = true)]
        public String NombreFormulario { get; set; }

        [Column(Name = "descripcion_formulario", DbType = "string", IsPrimaryKey = false, IsDiscriminator = true)]
        public String DescripcionFormulario { get; set; }

        [Column(Name = "PATH_IMAGEN", DbType = "string", IsPrimaryKey = false, IsDiscriminator = true)]
        public String UrlImagen { get; set; }

        /// <summary>
        /// Resets only some properties: UrlImagen is not set here, so a new instance has it null
        /// while the other strings are empty.
        /// </summary>
        private void Inicializa()
        {
            IdFormulario = 0;
            IdRol = 0;
            UsuarioIngresa = "";
            IdMenu = 0;
            NombreFormulario = "";
            DescripcionFormulario = "";
        }

        public SegAcceso()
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
        /// The two ints are appended straight into the SQL text, so the digits appear as written,
        /// e.g. menu 4 and role 2 give "WHERE pk_fk_menu = 4 AND pk_fk_rol = 2".
        /// </summary>
        public static List<SegAcceso> Obtener(int pIdMenu, int pIdRol)
        {
            StringBuilder lstrBuilder = new StringBuilder();
            lstrBuilder.Append(" SELECT  pk_fk_formulario");
            lstrBuilder.Append(" ,nombre_formulario");
            lstrBuilder.Append(" ,descripcion_formulario");
            lstrBuilder.Append(" ,path_imagen");
            lstrBuilder.Append(" FROM seg_acceso INNER JOIN seg_formulario");
            lstrBuilder.Append(" ON pk_formulario = pk_fk_formulario");
            lstrBuilder.Append(" WHERE pk_fk_menu = " + pIdMenu);
            lstrBuilder.Append(" AND pk_fk_rol = " + pIdRol);
            // Takes only rows with es_raiz 'N', while SegMenu.Obtener takes the 'S' rows of the
            // same table.
            lstrBuilder.Append(" And es_raiz = 'N'");
            return SQLBuild.Get<SegAcceso>(new SegAcceso(), lstrBuilder.ToString());
        }
    }
}
