using System;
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

        /// <summary>Startet pyftpdlib (Debian: python3-pyftpdlib) mit Schreibrecht fuer elvonex/geheim auf ordner.</summary>
        public static Process StarteFtpServer(string ordner)
        {
            var server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m pyftpdlib -i 127.0.0.1 -p {FtpPort} -w -d {ordner} -u elvonex -P geheim")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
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
            server.Kill();
            throw new IOException("Der FTP-Server startet nicht.");
        }
    }
}
