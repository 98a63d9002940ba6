using ElvoNex.Datenzugriff;
using ElvoNex.Server;
using GlobaleDefinitionen;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

namespace ElvoNex.Tests
{
    /// <summary>Direkter Zugriff der Tests auf die Datenbank aus ELVONEX_DB.</summary>
    public static class Datenbank
    {
        /// <summary>Die Tests laufen in der Kultur des Hosts (de-DE).</summary>
        static Datenbank()
        {
            Program.SetzeKultur();
        }

        public static readonly ServerParameter Parameter = new ServerParameter { UserId = "test", Sprache = "de-DE", Mandant = 1, Editor = 7, Haendlerid = 42 };

        public static int Fuehre(string sql)
        {
            return DatenzugriffFabrik.ErzeugeDbZugriff().FuehreBefehlAus(sql, null);
        }

        public static object Skalar(string sql)
        {
            return DatenzugriffFabrik.ErzeugeDbZugriff().HoleSkalar(sql, null);
        }
    }
}
