using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Task = GlobaleDefinitionen.Task;

namespace ElvoNex.Server
{
    /// <summary>
    /// Der Host von ElvoNex: oeffnet fuer jede Dienstklasse der Assembly einen ServiceHost mit BasicHttpBinding,
    /// je Vertrag einen Endpunkt unter http://127.0.0.1:{Port}/{Klassenname}, und laeuft bis Enter oder SIGTERM.
    /// </summary>
    public static class Program
    {
        /// <summary>Der Code ist fuer die deutsche Kultur geschrieben (Datumstexte, Kalenderwochen): sie gilt fuer alle Threads des Hosts und der Tasks.</summary>
        public static void SetzeKultur()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("de-DE");
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.DefaultThreadCurrentCulture;
        }

        public static int Main(string[] args)
        {
            SetzeKultur();
            if (args.Length > 1 && args[0] == "--task")
            {
                return FuehreTaskAus(args[1]);
            }
            var port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : int.Parse(ConfigurationManager.AppSettings["Port"] ?? "8733");
            var hosts = OeffneDienste(port);
            foreach (var host in hosts)
            {
                Console.WriteLine(host.BaseAddresses[0]);
            }
            Console.WriteLine("ElvoNex laeuft. Enter beendet.");
            // Ohne Konsole (Standardeingabe zu) laeuft der Host, bis er gestoppt wird.
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            foreach (var host in hosts)
            {
                host.Close();
            }
            return 0;
        }

        /// <summary>
        /// Fuehrt den geplanten Task (ein Wert von Tasks) mit dem ITaskAusfuehrer aus, den die erste Modulfabrik dazu erzeugt;
        /// 0 wenn er lief, 1 wenn es den Task oder seinen Ausfuehrer nicht gibt. Der Task ist eine Zeile der Tabelle task (Schluessel
        /// der Wert von Tasks); nach einem erfolgreichen Lauf steht dort sein Beginn als letzte Ausfuehrung.
        /// </summary>
        public static int FuehreTaskAus(string name)
        {
            if (!Enum.TryParse(name, out Tasks task) || !Enum.IsDefined(typeof(Tasks), task))
            {
                Console.Error.WriteLine("Unbekannter Task " + name + ", moeglich: " + string.Join(", ", Enum.GetNames(typeof(Tasks))));
                return 1;
            }
            var ausfuehrer = typeof(Program).Assembly.GetTypes()
                .Where(x => x.IsClass && !x.IsAbstract && typeof(IFabrik).IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null)
                .Select(x => ((IFabrik)Activator.CreateInstance(x)).Erzeuge<ITaskAusfuehrer>(task))
                .FirstOrDefault(x => x != null);
            if (ausfuehrer == null)
            {
                Console.Error.WriteLine("Keine Fabrik erzeugt einen Ausfuehrer fuer " + name);
                return 1;
            }
            var parameter = new ServerParameter { UserId = "Task", Mandant = short.Parse(ConfigurationManager.AppSettings["Mandant"] ?? "1") };
            var mapper = new DatenMapper<Task>();
            var schluessel = new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "task_key_task", (int)task) };
            var gespeichert = mapper.HoleAlleFuerFilter(parameter, schluessel).SingleOrDefault() ?? new Task { task_key_task = (int)task, task_name = name };
            var beginn = DateTime.Now;
            ausfuehrer.FuehreAus(gespeichert, parameter);
            if (ausfuehrer.ExportErfolgreich)
            {
                gespeichert.task_letzteausfuehrung = beginn;
                mapper.SpeichereOderAktualisiere(parameter, gespeichert, schluessel);
            }
            Console.WriteLine("Task " + name + " beendet.");
            return 0;
        }

        /// <summary>Jede nicht abstrakte Klasse, die eine mit [ServiceContract] markierte Schnittstelle implementiert.</summary>
        public static IEnumerable<Type> Dienstklassen()
        {
            return typeof(Program).Assembly.GetTypes()
                .Where(x => x.IsClass && !x.IsAbstract && !x.IsGenericTypeDefinition && Vertraege(x).Any())
                .OrderBy(x => x.Name);
        }

        public static List<ServiceHost> OeffneDienste(int port)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            // Unter Mono wartet jeder ServiceHost mit zwei Threads des Pools (Annehmen, Empfangen): er muss sie sofort bekommen.
            var threads = 2 * Dienstklassen().Count() + 50;
            System.Threading.ThreadPool.SetMaxThreads(threads + 500, threads + 500);
            System.Threading.ThreadPool.SetMinThreads(threads, threads);
            var hosts = new List<ServiceHost>();
            foreach (var klasse in Dienstklassen())
            {
                var host = new ServiceHost(klasse, new Uri("http://127.0.0.1:" + port + "/" + klasse.Name));
                // Jeder Aufruf bekommt sein eigenes Dienstobjekt: die Implementationen halten den Zustand eines Aufrufs in Feldern.
                host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.PerCall;
                foreach (var vertrag in Vertraege(klasse))
                {
                    host.AddServiceEndpoint(vertrag, binding, string.Empty);
                }
                var verhalten = host.Description.Behaviors.Find<ServiceDebugBehavior>();
                verhalten.IncludeExceptionDetailInFaults = true;
                host.Open();
                hosts.Add(host);
            }
            return hosts;
        }

        private static IEnumerable<Type> Vertraege(Type klasse)
        {
            return klasse.GetInterfaces().Where(x => x.IsDefined(typeof(ServiceContractAttribute), false));
        }
    }
}
