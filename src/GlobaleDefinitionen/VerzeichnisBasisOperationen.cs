/*
 * Implements IVerzeichnisBasisOperationen over System.IO, and each method passes its path through
 * DateiBasisOperationen.Pfad before use.
 */
using System.IO;

namespace GlobaleDefinitionen
{
    public class VerzeichnisBasisOperationen : IVerzeichnisBasisOperationen
    {
        public bool ExistiertDasVerzeichnis(string pfad)
        {
            return Directory.Exists(DateiBasisOperationen.Pfad(pfad));
        }

        public void ErstelleVerzeichnis(string pfad)
        {
            Directory.CreateDirectory(DateiBasisOperationen.Pfad(pfad));
        }

        public string BestimmeVerzeichnis(string dateinameMitPfad)
        {
            // Returns null for a root path, as Path.GetDirectoryName does.
            return Path.GetDirectoryName(DateiBasisOperationen.Pfad(dateinameMitPfad));
        }

        public string Combine(string pfad, string unterverzeichnis)
        {
            // Joins first and maps afterwards, so Pfad sees the joined path; if unterverzeichnis
            // is rooted, Path.Combine returns it alone.
            return DateiBasisOperationen.Pfad(Path.Combine(pfad, unterverzeichnis));
        }
    }
}
