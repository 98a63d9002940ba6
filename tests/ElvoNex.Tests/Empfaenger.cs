/*
 * Starts local receivers for external systems used by the tests. An SMTP listener runs on a
 * background thread and records each mail it receives. A pyftpdlib FTP server runs as a child
 * process and is polled until it accepts connections. PdfAnhang pulls a base64 attachment out of a
 * recorded mail. The listener and the process are returned to the caller, which stops them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ElvoNex.Tests
{
    /// <summary>Die Empfaenger der Aussensysteme auf 127.0.0.1, an den Ports aus der App.config der Tests.</summary>
    public static class Empfaenger
    {
        public const int FtpPort = 20021;
        public const int HttpPort = 20080;
        public const int SmtpPort = 20025;

        /// <summary>Ein SMTP-Empfaenger auf 127.0.0.1:SmtpPort; jede empfangene Mail (Umschlag-Empfaenger und Rohtext) kommt in die Liste.</summary>
        public static TcpListener StarteSmtpServer(List<KeyValuePair<string, string>> mails)
        {
            // Listens on the loopback interface only; Start throws if SmtpPort is already in use.
            var server = new TcpListener(IPAddress.Loopback, SmtpPort);
            server.Start();
            new Thread(() =>
            {
                try
                {
                    // Stopping the returned listener makes AcceptTcpClient throw, and the
                    // exception filter below ends the thread quietly. IsBackground keeps the
                    // thread from holding the test process open.
                    while (true)
                    {
                        // Clients are served one at a time; a second connection waits until the
                        // first sends QUIT or closes.
                        using (var client = server.AcceptTcpClient())
                        using (var strom = client.GetStream())
                        using (var leser = new StreamReader(strom, Encoding.ASCII))
                        using (var schreiber = new StreamWriter(strom, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                        {
                            schreiber.WriteLine("220 test");
                            string zeile, empfaenger = null;
                            while ((zeile = leser.ReadLine()) != null && !zeile.StartsWith("QUIT"))
                            {
                                // Only the last RCPT TO is kept, so a mail to several recipients
                                // is recorded under one address.
                                if (zeile.StartsWith("RCPT TO:")) empfaenger = zeile.Substring(8).Trim('<', '>', ' ');
                                if (zeile == "DATA")
                                {
                                    schreiber.WriteLine("354 weiter");
                                    // The body ends at a line holding only '.'; each body line is
                                    // stored with its CRLF added back.
                                    var text = new StringBuilder();
                                    while ((zeile = leser.ReadLine()) != ".") text.Append(zeile).Append("\r\n");
                                    // The list is shared with the test thread, which has to lock
                                    // on the same list when it reads.
                                    lock (mails) mails.Add(new KeyValuePair<string, string>(empfaenger, text.ToString()));
                                }
                                // Every command gets the same 250 reply, including greetings, MAIL
                                // FROM and the end of DATA.
                                schreiber.WriteLine("250 ok");
                            }
                            schreiber.WriteLine("221 tschuess");
                        }
                    }
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is IOException)
                {
                }
            }) { IsBackground = true }.Start();
            return server;
        }

        /// <summary>Der Text des PDF-Anhangs dateiname einer empfangenen Mail (base64-Teil nach dem Dateinamen).</summary>
        public static string PdfAnhang(string mail, string dateiname)
        {
            // Finds the file name, then the first blank line after it, which separates the part
            // headers from the base64 body. If the name is missing, the start index becomes -1 and
            // IndexOf throws.
            var start = mail.IndexOf("\r\n\r\n", mail.IndexOf(dateiname, StringComparison.Ordinal), StringComparison.Ordinal) + 4;
            // The body runs up to the next '--', where the MIME boundary line starts.
            var base64 = mail.Substring(start, mail.IndexOf("--", start, StringComparison.Ordinal) - start);
            // Line breaks are removed before decoding. Code page 28591 (Latin-1) maps each byte to
            // one character, so the PDF bytes survive as a string.
            return Encoding.GetEncoding(28591).GetString(Convert.FromBase64String(base64.Replace("\r\n", string.Empty)));
        }

        /// <summary>Startet pyftpdlib (Debian: python3-pyftpdlib) mit Schreibrecht fuer elvonex/geheim auf ordner.</summary>
        public static Process StarteFtpServer(string ordner)
        {
            var server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m pyftpdlib -i 127.0.0.1 -p {FtpPort} -w -d {ordner} -u elvonex -P geheim")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Reading both redirected streams asynchronously keeps the child from blocking on a
            // full pipe.
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
            // Makes up to 100 connection attempts 100 ms apart, about 10 seconds in all; the probe
            // connection is closed at once.
            for (var versuch = 0; versuch < 100; versuch++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", FtpPort))
                    {
                        return server;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // If the port never opens, the process is killed before the throw so it does not
            // outlive the test.
            server.Kill();
            throw new IOException("Der FTP-Server startet nicht.");
        }
    }
}
