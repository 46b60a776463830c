// Stand-in for the maker's SIE.Tools (not shipped with the project): SQLBuild maps the entities'
// [Table]/[Column] attributes to SQL, Encript decodes connection strings (Base64 here), Email sends
// through System.Net.Mail. Only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using SIE.DataAccess;

namespace SIE.Tools
{
    public static class SQLBuild
    {
        private static string Tabla(Type tipo)
        {
            return ((TableAttribute)tipo.GetCustomAttributes(typeof(TableAttribute), true).First()).Name;
        }

        private static List<KeyValuePair<PropertyInfo, ColumnAttribute>> Columnas(Type tipo)
        {
            return tipo.GetProperties()
                .Select(p => new KeyValuePair<PropertyInfo, ColumnAttribute>(p, (ColumnAttribute)p.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault()))
                .Where(c => c.Value != null && !c.Value.IsDiscriminator).ToList();
        }

        private static DBCommand Comando<T>(T entidad, string sql, IEnumerable<KeyValuePair<PropertyInfo, ColumnAttribute>> columnas)
        {
            var comando = DBCommand.SqlCommand(sql);
            foreach (var c in columnas) comando.AddParameter(":" + c.Value.Name, DbType.Object, c.Key.GetValue(entidad, null));
            return comando;
        }

        private static string Donde(IEnumerable<KeyValuePair<PropertyInfo, ColumnAttribute>> llaves)
        {
            return " WHERE " + string.Join(" AND ", llaves.Select(c => c.Value.Name + " = :" + c.Value.Name));
        }

        public static void ExecuteInsertStatement<T>(this T entidad, bool generarLlave = false)
        {
            var columnas = Columnas(typeof(T));
            if (generarLlave && columnas.Any(c => c.Value.IsPrimaryKey))
            {
                var llave = columnas.Single(c => c.Value.IsPrimaryKey);
                object max = DBCommand.SqlCommand("SELECT COALESCE(MAX(" + llave.Value.Name + "), 0) + 1 FROM " + Tabla(typeof(T))).ExecuteScalar();
                llave.Key.SetValue(entidad, Convert.ChangeType(max, llave.Key.PropertyType), null);
            }
            string sql = "INSERT INTO " + Tabla(typeof(T)) + " (" + string.Join(", ", columnas.Select(c => c.Value.Name))
                + ") VALUES (" + string.Join(", ", columnas.Select(c => ":" + c.Value.Name)) + ")";
            Comando(entidad, sql, columnas).ExecuteNonQuery();
        }

        public static void ExecuteUpdateStatement<T>(this T entidad)
        {
            var columnas = Columnas(typeof(T));
            var llaves = columnas.Where(c => c.Value.IsPrimaryKey).ToList();
            var cambian = columnas.Where(c => !c.Value.IsPrimaryKey && c.Value.UpdateCheck != UpdateCheck.Never).ToList();
            if (cambian.Count == 0) return;
            string sql = "UPDATE " + Tabla(typeof(T)) + " SET " + string.Join(", ", cambian.Select(c => c.Value.Name + " = :" + c.Value.Name)) + Donde(llaves);
            Comando(entidad, sql, cambian.Concat(llaves)).ExecuteNonQuery();
        }

        public static void ExecuteDeleteStatement<T>(this T entidad)
        {
            var llaves = Columnas(typeof(T)).Where(c => c.Value.IsPrimaryKey).ToList();
            Comando(entidad, "DELETE FROM " + Tabla(typeof(T)) + Donde(llaves), llaves).ExecuteNonQuery();
        }

        public static List<T> Get<T>(this T entidad, string sql = null) where T : new()
        {
            var tabla = DBCommand.SqlCommand(sql ?? "SELECT * FROM " + Tabla(typeof(T))).AsDataTable();
            return tabla.Rows.Cast<DataRow>().Select(fila => Llenar(new T(), fila)).ToList();
        }

        public static T GetSingle<T>(this T entidad, string sql)
        {
            var tabla = DBCommand.SqlCommand(sql).AsDataTable();
            return tabla.Rows.Count == 0 ? entidad : Llenar(entidad, tabla.Rows[0]);
        }

        private static T Llenar<T>(T entidad, DataRow fila)
        {
            var columnas = typeof(T).GetProperties()
                .Select(p => new { p, c = (ColumnAttribute)p.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault() })
                .Where(x => x.c != null).ToList();
            foreach (DataColumn dc in fila.Table.Columns)
            {
                var destino = columnas.FirstOrDefault(x => string.Equals(x.c.Name, dc.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (destino == null || fila[dc] is DBNull) continue;
                Type tipo = Nullable.GetUnderlyingType(destino.p.PropertyType) ?? destino.p.PropertyType;
                destino.p.SetValue(entidad, Convert.ChangeType(fila[dc], tipo), null);
            }
            return entidad;
        }
    }

    public static class Encript
    {
        public static string Desencriptar(string texto)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(texto));
        }
    }

    public class Email
    {
        private readonly string _servidor;

        public string MailFromUser { get; set; }
        public string MailFromPassword { get; set; }
        public string Subject { get; set; }
        public string EmailsTo { get; set; }
        public bool IsHtmlMessage { get; set; }
        public string Body { get; set; }
        public List<LinkedResource> Resources { get; private set; }

        public Email(string servidor, string remitente)
        {
            _servidor = servidor;
            MailFromUser = remitente;
            Resources = new List<LinkedResource>();
        }

        public void SendMail()
        {
            using (var mensaje = new MailMessage())
            {
                mensaje.From = new MailAddress(MailFromUser);
                foreach (string correo in EmailsTo.Split(',').Select(c => c.Trim().TrimEnd('.')).Where(c => c.Length > 0))
                    mensaje.To.Add(correo);
                mensaje.Subject = Subject;
                var vista = AlternateView.CreateAlternateViewFromString(Body ?? "", null, IsHtmlMessage ? "text/html" : "text/plain");
                foreach (var recurso in Resources) vista.LinkedResources.Add(recurso);
                // Mono sends LinkedResources only when another view goes too; it leaves that view's Content-ID unset (netDumbster needs one)
                if (Resources.Count > 0) mensaje.AlternateViews.Add(new AlternateView(new System.IO.MemoryStream(), "text/plain") { ContentId = "texto" });
                mensaje.AlternateViews.Add(vista);

                string[] partes = _servidor.Split(':');
                using (var cliente = new SmtpClient(partes[0], partes.Length > 1 ? int.Parse(partes[1]) : 25))
                {
                    if (!string.IsNullOrEmpty(MailFromPassword)) cliente.Credentials = new NetworkCredential(MailFromUser, MailFromPassword);
                    cliente.Send(mensaje);
                }
            }
        }
    }
}
