// Stands in for an outside mail server (SMTP), the one SimpleEmailSender sends through: it listens on loopback
// only and writes each mail it receives into a file (mail1.eml, mail2.eml...) in the folder "mail" under the
// data folder (Application.persistentDataPath). It takes any sender and recipient and never passes a mail on.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public static class SmtpServer
{
    static TcpListener listener;

    /// <summary>Listens on 127.0.0.1 at the port (0: a free one) until Stop; returns the port.</summary>
    public static int Start(int port = 0)
    {
        TcpListener l = listener = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        string folder = Path.Combine(Application.persistentDataPath, "mail");
        new Thread(() => Serve(l, folder)) { IsBackground = true }.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    public static void Stop() => listener?.Stop();

    static void Serve(TcpListener l, string folder)
    {
        try
        {
            while (true)
                using (TcpClient client = l.AcceptTcpClient())
                    try { Session(client, folder); }
                    catch (IOException) { }
        }
        catch (Exception e) when (e is SocketException || e is InvalidOperationException) { } // stopped
    }

    /// <summary>One client: every command is answered 250, the text after DATA up to "." is the mail.</summary>
    static void Session(TcpClient client, string folder)
    {
        client.ReceiveTimeout = 5000;
        StreamReader reader = new StreamReader(client.GetStream());
        StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
        writer.WriteLine("220 localhost");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string verb = line.Split(' ')[0].ToUpperInvariant();
            if (verb == "DATA")
            {
                writer.WriteLine("354 go on");
                StringBuilder data = new StringBuilder();
                while ((line = reader.ReadLine()) != null && line != ".")
                    data.AppendLine(line);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "mail" + (Directory.GetFiles(folder).Length + 1) + ".eml"), data.ToString());
                writer.WriteLine("250 queued");
            }
            else if (verb == "QUIT")
            {
                writer.WriteLine("221 bye");
                return;
            }
            else
                writer.WriteLine("250 ok");
        }
    }
}
