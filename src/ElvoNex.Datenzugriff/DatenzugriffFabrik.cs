using System;
using System.Configuration;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Woher die Verbindung kommt: ELVONEX_DB, sonst die Verbindung "ElvoNex" aus App.config; Suchpfad dbo.</summary>
    public static class DatenzugriffFabrik
    {
        public static string Verbindungstext
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("ELVONEX_DB");
                if (string.IsNullOrEmpty(text))
                {
                    var eintrag = ConfigurationManager.ConnectionStrings["ElvoNex"];
                    text = eintrag == null ? "Host=127.0.0.1;Database=elvonex;Username=postgres" : eintrag.ConnectionString;
                }
                // Transaktionen fuehrt DbZugriff selbst; eine Verbindung tritt keiner umgebenden System.Transactions-Transaktion bei.
                var builder = new NpgsqlConnectionStringBuilder(text) { Enlist = false };
                if (string.IsNullOrEmpty(builder.SearchPath))
                {
                    builder.SearchPath = "dbo";
                }
                return builder.ConnectionString;
            }
        }

        public static IDbZugriff ErzeugeDbZugriff()
        {
            return new DbZugriff(Verbindungstext);
        }

        /// <summary>Ein neuer Datenzugriff, als der verlangte Typ (IDbZugriff).</summary>
        public static T Erzeuge<T>() where T : class
        {
            var dbZugriff = ErzeugeDbZugriff() as T;
            if (dbZugriff == null)
            {
                throw new InvalidOperationException("DatenzugriffFabrik erzeugt kein " + typeof(T).Name + ".");
            }
            return dbZugriff;
        }
    }
}
