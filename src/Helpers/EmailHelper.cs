/*
 * Sends a single HTML email through the SMTP server named in the app settings, on port 25, signing
 * in with the configured login and password.
 */
using System.Web;
using System.Net;
using System.Net.Mail;
using System.Configuration;

namespace CourseRegistration.Helpers
{
    public class EmailHelper
    {
        public static void SendEmail(string toAddress, string fromAddress, string subject, string body)
        {
            using (MailMessage mail = new MailMessage())
            {
                // MailAddress parses the address strings, so a malformed or empty address throws
                // here before anything is sent.
                mail.To.Add(new MailAddress(toAddress));

                MailAddress from = new MailAddress(fromAddress);
                mail.From = from;
                mail.Subject = subject;
                mail.Body = body;
                mail.IsBodyHtml = true;

                var smtpAddress = ConfigurationManager.AppSettings["SmtpServer"];
                var smtpLogin = ConfigurationManager.AppSettings["SmtpLogin"];
                var smtpPassword = ConfigurationManager.AppSettings["SmtpPassword"];

                // Both the client and the message are disposed whether the send completes or
                // throws.
                using (SmtpClient smtp = new SmtpClient(smtpAddress, 25))
                {
                    NetworkCredential myNetworkCredential = new NetworkCredential(smtpLogin, smtpPassword);
                    smtp.Credentials = myNetworkCredential;


                    smtp.Send(mail);
                }
            }
        }
    }
}
