/*
 * Holds the fields shared by every sector-specific match row and picks which product sector a
 * profile should be matched in. GetMatchConResultados counts the profile's rows in six sector
 * tables and keeps only the sectors that have rows. It returns the sector with the most rows, and
 * falls back to manufacturing when no sector has any.
 */
using System;
using System.Linq;
using System.Text;
using SIE.DataAccess;
using System.Data;

namespace Connecting.Core
{
    public class Match
    {
        public string Empresa { get; set; }
        public int IdProducto { get; set; }
        public string NombreProducto { get; set; }

        public int IdPerfil { get; set; }
        public int CantidadCertificaciones { get; set; }
        public int CantidadCertCoincidentes { get; set; }
        /// <summary>
        /// True when every certification counted for the buyer is also held by the other side.
        /// Example: 3 required and 3 coinciding gives 3 - 3 = 0, so true; 3 and 2 gives false; 0
        /// and 0 also gives true.
        /// </summary>
        public bool CumpleConCertificaciones
        {
            get { return CantidadCertificaciones - CantidadCertCoincidentes == 0; }
        }

        /// <summary>
        /// Metodo que retorna el identificador del sector al cual pertenezca el id del perfil enviado por parametro.
        /// </summary>
        /// <param name="idPerfil">idperfil a buscar</param>
        /// <returns>Numero identificador del sector de Match</returns>
        public static int GetMatchConResultados(int idPerfil)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select count(1), 1 idFormulario");  //Manufactura
            sql.Append(" from mmt_manufactura");
            sql.Append(" where fk_perfil = :idPerfil");
            // HAVING on an ungrouped count drops this branch's single row when the table has no
            // rows for the profile, so empty sectors never compete.
            sql.Append(" having count(1) > 0");

            sql.Append(" union");

            sql.Append(" select count(1), 2 idFormulario"); //Fruta
            sql.Append(" from mmt_fruta");
            sql.Append(" where fk_perfil = :idPerfil");
            sql.Append(" having count(1) > 0");

            sql.Append(" union");

            sql.Append(" select count(1), 3 idFormulario"); //Ornamental            
            sql.Append(" from mmt_ornamental");
            sql.Append(" where fk_perfil = :idPerfil");
            sql.Append(" having count(1) > 0");

            sql.Append(" union");

            sql.Append(" select count(1), 4 idFormulario"); //Muebles
            sql.Append(" from mmt_mueble");
            sql.Append(" where fk_perfil = :idPerfil");
            sql.Append(" having  count(1) > 0");

            sql.Append(" union");

            sql.Append(" select count(1), 5 idFormulario");  //Café
            sql.Append(" from mmt_cafe");
            sql.Append(" where fk_perfil = :idPerfil");            
            sql.Append(" having count(1) > 0");
            
            sql.Append(" union");
            
            sql.Append(" select count(1), 6 idFormulario"); //Artesania
            sql.Append(" from mmt_artesania");
            sql.Append(" where fk_perfil = :idPerfil");
            sql.Append(" having count(1) > 0");
            
            sql.Append(" Order by 1 desc"); //Se ordena para que el primero siempre sea el de mayor cantidad de registros

            int idFormulario = (int)FormularioProducto.Manufactura; //El sector manufactura es el sector por defecto

            using (IDataReader dr = DBCommand.SqlCommand(sql.ToString()).AddParameter(":idPerfil", DbType.Int32, idPerfil).ExecuteReader())
            {
                // Only the first row is read. Example: 2 rows in mmt_fruta and 5 in mmt_cafe give
                // the rows (5, 5) and (2, 2) in that order, so 5 is returned; with no rows
                // anywhere the reader is empty and the default stays.
                if (dr.Read())
                {
                    idFormulario = int.Parse(dr.GetValue(1).ToString());
                }
            }

            return idFormulario;
        }
    }
}
