/*
 * Keeps the server settings given at construction and uses them on each MailSend call to build and
 * send one HTML message, with an optional file attached.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace SendEmail
{
    // Sends HTML mail through System.Net.Mail with the server it is given.
    public class clsSMTPEmail
    {
        /// <summary>
        /// The port is kept as text and converted only at send time, so a non-numeric port throws
        /// in MailSend rather than in the constructor.
        /// </summary>
        string strServer, strPort, strUserName, strPassword;
        bool bSSL, bIISDelivery;

        public clsSMTPEmail(string server, string port, string userName, string password, bool ssl, bool iisDelivery)
        {
            strServer = server;
            strPort = port;
            strUserName = userName;
            strPassword = password;
            bSSL = ssl;
            bIISDelivery = iisDelivery;
        }

        public void MailSend(string strFrom, string strTo, string strSubject, StringBuilder sbBody, string strAttachment)
        {
            // An empty or malformed address makes the MailMessage constructor throw before any
            // client exists, and the exception passes to the caller.
            using (MailMessage objMail = new MailMessage(strFrom, strTo, strSubject, sbBody.ToString()))
            {
                objMail.IsBodyHtml = true;
                // A null or empty attachment path sends the body alone.
                if (!String.IsNullOrEmpty(strAttachment))
                    objMail.Attachments.Add(new Attachment(strAttachment));

                SmtpClient objClient = new SmtpClient(strServer, Convert.ToInt32(strPort));
                objClient.EnableSsl = bSSL;
                // Credentials are set only when a user name is given; otherwise the client keeps
                // its default.
                if (!String.IsNullOrEmpty(strUserName))
                    objClient.Credentials = new NetworkCredential(strUserName, strPassword);
                // With IIS pickup delivery the message is written to the IIS pickup folder instead
                // of being sent to the host and port.
                if (bIISDelivery)
                    objClient.DeliveryMethod = SmtpDeliveryMethod.PickupDirectoryFromIis;
                objClient.Send(objMail);
            }
        }
    }
}
