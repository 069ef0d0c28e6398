using System;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;

public class SimpleEmailSender
     {
        /// <summary>
        /// The body is empty, so nothing is sent and callback is never invoked.
        /// </summary>
        public static void Send(string to, string subject, string body, string attachFile, Action<object, AsyncCompletedEventArgs> callback)
        {
           
        }
    }
