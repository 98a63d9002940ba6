/*
 * Gives the tests direct SQL access to the configured database and one shared set of server
 * parameters. The assembly attributes put all tests into a single collection with parallelization
 * off, so tests that wipe and reseed the same tables cannot interleave. The assembly-level
 * attribute calls Program.SetzeKultur before each test.
 */
using System;
using System.Reflection;
using ElvoNex.Datenzugriff;
using ElvoNex.Server;
using GlobaleDefinitionen;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]
[assembly: ElvoNex.Tests.KulturDesHosts]

namespace ElvoNex.Tests
{
    /// <summary>Direkter Zugriff der Tests auf die Datenbank aus ELVONEX_DB.</summary>
    public static class Datenbank
    {
        /// <summary>
        /// Passed to every service call in the tests. The seed SQL in the test classes writes
        /// mandant 1, which matches Mandant here.
        /// </summary>
        public static readonly ServerParameter Parameter = new ServerParameter { UserId = "test", Sprache = "de-DE", Mandant = 1, Editor = 7, Haendlerid = 42 };

        public static int Fuehre(string sql)
        {
            // Every call goes back to the factory, so this class keeps no connection or
            // transaction between statements.
            return DatenzugriffFabrik.ErzeugeDbZugriff().FuehreBefehlAus(sql, null);
        }

        public static object Skalar(string sql)
        {
            return DatenzugriffFabrik.ErzeugeDbZugriff().HoleSkalar(sql, null);
        }
    }

    /// <summary>Jeder Test laeuft in der Kultur des Hosts (de-DE).</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class KulturDesHostsAttribute : BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            Program.SetzeKultur();
        }
    }
}
