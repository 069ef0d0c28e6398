using System;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;

public class SimpleEmailSender
     {
        /// <summary>The mail server's host and port and the sender's address: a setting made before Send, no fixed address.</summary>
        public static string server;
        public static int port = 25;
        public static string sender;
        public static bool enableSsl;

        /// <summary>
        /// Sends the mail with attachFile attached through the server above; callback gets the client and the
        /// completion (its Error is set when the send failed), on a worker thread.
        /// </summary>
        public static void Send(string to, string subject, string body, string attachFile, Action<object, AsyncCompletedEventArgs> callback)
        {
            MailMessage mail = new MailMessage(sender, to, subject, body);
            mail.Attachments.Add(new Attachment(attachFile));
            SmtpClient smtp = new SmtpClient(server, port);
            smtp.EnableSsl = enableSsl;
            smtp.SendCompleted += (s, e) =>
            {
                mail.Dispose();
                smtp.Dispose();
                callback(s, e);
            };
            smtp.SendAsync(mail, null);
        }
    }
