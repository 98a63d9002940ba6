/*
 * Starts the WCF host the way Program does, on a free loopback port, and hands out client channels
 * to its services. The Lazy port opens the host on first use by any test, and later tests reuse
 * the same host for the rest of the run.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ElvoNex.Server;

namespace ElvoNex.Tests
{
    /// <summary>Der Host, wie Program ihn startet, einmal je Testlauf auf einem freien Port (unter Mono braucht er eine Minute, bis er antwortet).</summary>
    public static class Dienste
    {
        private static readonly Lazy<int> _Port = new Lazy<int>(() =>
        {
            // Port 0 makes the OS pick a free port. The listener is stopped again so that the host
            // can bind that port.
            var frei = new TcpListener(IPAddress.Loopback, 0);
            frei.Start();
            var port = ((IPEndPoint)frei.LocalEndpoint).Port;
            frei.Stop();
            Program.OeffneDienste(port);
            var warten = new BasicHttpBinding { SendTimeout = TimeSpan.FromMinutes(10), ReceiveTimeout = TimeSpan.FromMinutes(10) };
            // Warm-up call with ten-minute timeouts that blocks until the host actually answers.
            new ChannelFactory<global::Implementationen.ITestImplementation>(warten, "http://127.0.0.1:" + port + "/TestImplementation").CreateChannel().Addiere(0, 0);
            return port;
        });

        public static int Port
        {
            get { return _Port.Value; }
        }

        public static T Kanal<T>(string klasse)
        {
            // The receive limit is raised to int.MaxValue so that large replies are not rejected
            // by the binding's default size limit.
            return new ChannelFactory<T>(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "http://127.0.0.1:" + Port + "/" + klasse).CreateChannel();
        }
    }
}
