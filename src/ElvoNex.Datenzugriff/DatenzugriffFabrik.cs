using System;
using System.Configuration;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Woher die Verbindung kommt: ELVONEX_DB, sonst die Verbindung "ElvoNex" aus App.config.</summary>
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
                return text.Contains("Search Path") ? text : text.TrimEnd(';') + ";Search Path=dbo";
            }
        }

        public static IDbZugriff ErzeugeDbZugriff()
        {
            return new DbZugriff(Verbindungstext);
        }
    }
}
