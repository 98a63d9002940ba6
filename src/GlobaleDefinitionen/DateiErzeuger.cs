using System.IO;

namespace GlobaleDefinitionen
{
    /// <summary>Schreibt Daten in eine Datei (legt das Verzeichnis an, ueberschreibt die Datei).</summary>
    public class DateiErzeuger : IDateiErzeuger
    {
        public void SchreibeDatenInDatei(string dateinameMitPfad, byte[] daten)
        {
            var verzeichnis = Path.GetDirectoryName(dateinameMitPfad);
            if (!string.IsNullOrEmpty(verzeichnis))
            {
                Directory.CreateDirectory(verzeichnis);
            }
            File.WriteAllBytes(dateinameMitPfad, daten);
        }
    }
}
