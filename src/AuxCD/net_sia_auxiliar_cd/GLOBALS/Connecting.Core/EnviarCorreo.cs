/*
 * Builds HTML notification emails and sends them through the SMTP server and sender account held
 * in a ConfiguracionApp. A caller sets ListaCorreos, TipoCorreo and the header image name, plus
 * LenguajeMensaje, NombreRol or NombrePerfil when the chosen message uses them, and then calls an
 * Enviar overload. The shorter overloads pass empty strings on to the two-argument one. That
 * overload attaches the header and footer images when their files exist, picks a body builder from
 * TipoCorreo and sends the message. Most body builders point at those images through the content
 * IDs "encabezado" and "pie".
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;

namespace Connecting.Core
{
    /// <summary>
    /// Envía correos a los eportadores y al administrador
    /// </summary>
    public class EnviarCorreo
    {
        /// <summary>
        /// Configuracion de la aplicacion
        /// </summary>
        private ConfiguracionApp Config { get; }
        /// <summary>
        /// Lista de correos a los que se les enviará el mensaje
        /// </summary>
        public string ListaCorreos { get; set; }
        /// <summary>
        /// Nombre de la imagen que se envía en el encabezaod del mensaje
        /// </summary>
        public string NombreImagenEncabezaddo { get; set; }
        /// <summary>
        /// Tipo de correo que se envía
        /// </summary>
        public TipoCorreoEnviar TipoCorreo { get; set; }
        /// <summary>
        /// Lenguaje del correo
        /// </summary>
        public Lenguaje LenguajeMensaje { get; set; }
        /// <summary>
        /// Nombre del rol que se inscribe
        /// </summary>
        public string NombreRol { get; set; }
        /// <summary>
        /// Nombre del perfil que se inscribe
        /// </summary>
        public string NombrePerfil { get; set; }
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="pConfig">Configuración de la aplicación</param>
        public EnviarCorreo(ConfiguracionApp pConfig)
        {
            // The configuration is kept by reference and is only read at send time, so later
            // changes to its properties affect later sends.
            Config = pConfig;
            // Spanish is the default, but only the approval, sign-up and new-user bodies check
            // this property; the other two are always in Spanish.
            LenguajeMensaje = Lenguaje.Espaniol;
        }
        /// <summary>
        /// Envía un correo
        /// </summary>
        public void Enviar()
        {
            // Passes an empty key, so a RecuperarClave or EnviarUsuario message sent this way
            // shows an empty password.
            Enviar(string.Empty);
        }
        /// <summary>
        /// Envia un correo
        /// </summary>
        /// <param name="pNuevaClave">Nueva clave recuperada</param>
        public void Enviar(string pNuevaClave)
        {
            // The user name is empty here, which suits RecuperarClave because its body uses only
            // the key.
            Enviar(string.Empty, pNuevaClave);
        }
        /// <summary>
        /// Enviar un correo con la nueva informacion del usuario, 
        /// en el caso de recuperar la clave o crear nuevos usuarios
        /// </summary>
        /// <param name="pUsuario">Usuario</param>
        /// <param name="pNuevaClave">Nueva clave recuperada</param>
        public void Enviar(string pUsuario, string pNuevaClave)
        {
            // The sender address and the login account both come from MailUser, and the password
            // comes from the same configuration row.
            SIE.Tools.Email email = new SIE.Tools.Email(Config.MailServer, Config.MailUser);
            email.MailFromUser = Config.MailUser;
            email.MailFromPassword = Config.MailPassword;

            // These stay null when an image file is missing, and the null checks below then skip
            // attaching them.
            LinkedResource imagen = null;
            LinkedResource imagen2 = null;

            //Encabezado del correo:
            string path = System.IO.Path.Combine(Config.PathEncabezadoCorreo, NombreImagenEncabezaddo);

            // Path.Combine throws if PathEncabezadoCorreo or NombreImagenEncabezaddo is null, so
            // the header name must be set before sending. If the file is missing, the body still
            // holds its cid reference, which then points at no attachment.
            if (System.IO.File.Exists(path))
            {
                imagen = new LinkedResource(path, "image/jpeg");
                // This ID must match the src='cid:encabezado' reference written by the body
                // builders, or the header will not render inline.
                imagen.ContentId = "encabezado";
            }

            // Unlike the header, the footer file name is fixed and only its folder comes from the
            // configuration.
            path = System.IO.Path.Combine(Config.PathPieCorreo, "PieCorreos.jpg");

            if (System.IO.File.Exists(path))
            {
                imagen2 = new LinkedResource(path, "image/jpeg");
                // Matches the src='cid:pie' reference at the end of most bodies.
                imagen2.ContentId = "pie";
            }

            email.Subject = "Connecting Best Markets";
            email.EmailsTo = ListaCorreos.Split(',').Length > 1 ? ListaCorreos : ListaCorreos + ".";
            email.IsHtmlMessage = true;
            
            if (imagen != null)
            {
                email.Resources.Add(imagen);
            }

            if (imagen2 != null)
            {
                email.Resources.Add(imagen2);
            }

            // If TipoCorreo matches none of these cases, this method assigns no body before
            // sending. pUsuario is used only by EnviarUsuario, and pNuevaClave only by
            // RecuperarClave and EnviarUsuario.
            switch (TipoCorreo)
            {
                case TipoCorreoEnviar.Autorizacion:
                    email.Body = MensajeAprobacionExpediente();
                    break;
                case TipoCorreoEnviar.Inscripcion:
                    email.Body = MensajeInscripcionExpediente();
                    break;
                case TipoCorreoEnviar.RecuperarClave:
                    email.Body = MensajeRecuperarClave(pNuevaClave);
                    break;
                case TipoCorreoEnviar.NotificacionInscripcion:
                    email.Body = MensajeNotificacionInscripcion();
                    break;
                case TipoCorreoEnviar.EnviarUsuario:
                    email.Body = MensajeNotificacionCreacionUsuario(pUsuario, pNuevaClave);
                    break;
            }

            // Nothing here catches exceptions, so any failure from the mail library reaches the
            // caller of Enviar.
            email.SendMail();
        }
        /// <summary>
        /// Crea el mensaje de aprobacion del expediente del exportador
        /// </summary>
        /// <returns>Mensaje de aprobacion del expediente del exportador</returns>
        private string MensajeAprobacionExpediente()
        {
            // Only this sentence changes with the language; the closing and signature rows below
            // stay in Spanish for both languages.
            string mensaje = LenguajeMensaje == Lenguaje.Espaniol ? "Bienvenido al Connecting Best Markets, su perfil ha sido aprobado. Le invitamos a que ingrese e identifique nuevas oportunidades de negocio." :
                "Welcome to Connecting Best Markets, your profile has been approved. We invite you to access and identify new business opportunities.";

            StringBuilder cuerpo = new StringBuilder();
            // The header and footer tags are always written, even when the matching image was not
            // attached.
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:encabezado'>");
            cuerpo.Append("<br>");
            cuerpo.Append("<table style=\"font-family: Calibri; font-size: small; width: 479px; \">");
            cuerpo.Append("<tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"padding: 30px\">");
            cuerpo.Append("<p align=\"center\">");
            cuerpo.Append(mensaje);
            cuerpo.Append("</p></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"height: 50px\"></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">Atentamente,</td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">");
            cuerpo.Append("<strong>Administración</strong></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("</table>");
            cuerpo.Append("<br>");
            cuerpo.Append("<br>");
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:pie'>");

            return cuerpo.ToString();
        }
        /// <summary>
        /// Crea el mensaje de inscripcion de un expediente de exportador
        /// </summary>
        /// <returns>Mensaje de inscripcion del expediente</returns>
        private string MensajeInscripcionExpediente()
        {
            // The text holds its own <br> tags and is inserted as-is into the paragraph, so it
            // must stay valid HTML.
            string mensaje = LenguajeMensaje == Lenguaje.Espaniol ? "Gracias por inscribirse al Connecting Best Markets. Su perfil será revisado por PELROLIN.  <br><br><br>Se le notificará por correo electrónico cuando su perfil sea aprobado." :
                "Thank you for signing up to Connecting Best Markets. Your profile will be reviewed by PELROLIN.  <br><br><br>You will be notified by e-mail when your profile is approved.";


            StringBuilder cuerpo = new StringBuilder();
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:encabezado'>");
            cuerpo.Append("<br>");
            cuerpo.Append("<table style=\"font-family: Calibri; font-size: small; width: 479px; \">");
            cuerpo.Append("<tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"padding: 30px\">");
            cuerpo.Append("<p align=\"center\">");
            cuerpo.Append(mensaje);
            cuerpo.Append("</p></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"height: 50px\"></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            // Unlike the approval message, the closing and signature rows here switch with
            // LenguajeMensaje.
            cuerpo.Append(LenguajeMensaje == Lenguaje.Espaniol ? "<td align=\"center\">Atentamente,</td>" : "<td align=\"center\">Attentively,</td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">");
            cuerpo.Append(LenguajeMensaje == Lenguaje.Espaniol ? "<strong>Administración</strong></td>" : "<strong>Administration</strong></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("</table>");
            cuerpo.Append("<br>");
            cuerpo.Append("<br>");
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:pie'>");

            return cuerpo.ToString();
        }
        /// <summary>
        /// Crea el mensaje de recuperacion de clave
        /// </summary>
        /// <param name="pClave">Clave generada</param>
        /// <returns>Mensaje de recuperacion de la clave de acceso</returns>
        private string MensajeRecuperarClave(string pClave)
        {
            // This message is built in Spanish whatever LenguajeMensaje is. The key and the
            // application URL are inserted as-is into the HTML.
            string mensaje = string.Format("Se ha creado una contraseña temporal para el acceso al sistema: {0} <br><br><br> Puede acceder al sitio  desde: {1}", 
                pClave, Config.UrlAplicacion);

            StringBuilder cuerpo = new StringBuilder();
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:encabezado'>");
            cuerpo.Append("<br>");
            cuerpo.Append("<table style=\"font-family: Calibri; font-size: small; width: 479px; \">");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"padding: 30px\">");
            cuerpo.Append("<p align=\"center\">");
            cuerpo.Append(mensaje);
            cuerpo.Append("</p></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"height: 50px\"></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">Atentamente,</td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">");
            cuerpo.Append("<strong>Administración</strong></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("</table>");
            cuerpo.Append("<br>");
            cuerpo.Append("<br>");
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:pie'>");

            return cuerpo.ToString();
        }
        /// <summary>
        /// Crea el mensaje de notificacion de inscripcion
        /// </summary>
        /// <returns>Mensaje de notificacion de inscripcion</returns>
        private string MensajeNotificacionInscripcion()
        {
            // Example: NombreRol "exportador" and NombrePerfil "Café" give "...que el
            // exportador<strong> - Café -</strong> ha sido inscrito exitosamente."
            string mensaje = string.Format("Estimado administrador se le notifica que el {0}" +
                "<strong> - {1} -</strong> ha sido inscrito exitosamente.", NombreRol, NombrePerfil);

            // This body has no header or footer tags, so any images attached in Enviar are not
            // referenced by it.
            StringBuilder cuerpo = new StringBuilder();
            cuerpo.Append("<table style=\"font-family: Calibri; font-size: small; width: 479px; \">");
            cuerpo.Append("<tr>");
            cuerpo.Append("  <td style=\"padding: 30px\">");
            cuerpo.Append("  <p align=\"center\">");
            cuerpo.Append(mensaje);
            cuerpo.Append("  </p></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("</table>");

            return cuerpo.ToString();
        }
        /// <summary>
        /// Crea el mensaje de notificacion de creacion de nuevo usuario
        /// </summary>
        /// <param name="pUsuario">Nombre del usuario</param>
        /// <param name="pClave">Clave generada</param>
        /// <returns>Mensaje de notificacion de creacion de nuevo usuario</returns>
        private string MensajeNotificacionCreacionUsuario(string pUsuario, string pClave)
        {
            // Both language versions are built every time, and one is picked below. The URL fills
            // both the href and the visible link text.
            string mensajeCast = " ¡Bienvenido al Connecting Best Markets! La plataforma de negocios virtuales de PELROLIN. <br><br><br> Para completar y confirmar la información de su perfil puede acceder a nuestra plataforma con las siguientes credenciales: <br><br>" +
                                 string.Format(" Usuario: {0} <br><br>", pUsuario) +
                                 string.Format(" Clave: {0}<br><br>", pClave) +
                                 string.Format(" Puede hacer esto haciendo clic sobre el siguiente link: <br><a href='{0}'>{1}</a>", Config.UrlAplicacion, Config.UrlAplicacion);

            string mensajeEnglish = " Welcome to the Connecting Best Markets! The PELROLIN virtual business platform. <br><br><br> To complete and confirm your profile you can access using the following account: <br><br>" +
                               string.Format(" User: {0} <br><br>", pUsuario) +
                               string.Format(" Password: {0}<br><br>", pClave) +
                               string.Format(" To do so please click the link below: <br><a href='{0}'>{1}</a>", Config.UrlAplicacion, Config.UrlAplicacion);

            // Any value other than Espaniol selects the English text.
            string mensaje = LenguajeMensaje == Lenguaje.Espaniol ? mensajeCast : mensajeEnglish;

            StringBuilder cuerpo = new StringBuilder();
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:encabezado'>");
            cuerpo.Append("<br>");
            cuerpo.Append("<table style=\"font-family: Calibri; font-size: small; width: 479px; \">");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"padding: 30px\">");
            cuerpo.Append("<p align=\"center\">");
            cuerpo.Append(mensaje);
            cuerpo.Append("</p></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td style=\"height: 50px\"></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">Atentamente,</td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("<tr>");
            cuerpo.Append("<td align=\"center\">");
            cuerpo.Append("<strong>Administración</strong></td>");
            cuerpo.Append("</tr>");
            cuerpo.Append("</table>");
            cuerpo.Append("<br>");
            cuerpo.Append("<br>");
            cuerpo.Append(" <img style=\"width:479px; height:120px; \" src='cid:pie'>");

            return cuerpo.ToString();
        }
    }// fin de la clase EnviarCorreo
}// fin del namespace Connecting.Core
