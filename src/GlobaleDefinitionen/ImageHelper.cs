/*
 * Reads image bytes from disk. The two-argument overload resolves the folder, joins the file name
 * and delegates to the single-path overload, so both share its checks.
 */
using System.IO;

namespace GlobaleDefinitionen
{
    /// <summary>Liest Bilddateien als Bytes; eine fehlende Datei oder ein leerer Name ergibt null.</summary>
    public class ImageHelper : IImageHelper
    {
        public byte[] ReadImageFile(string dateinameMitPfad)
        {
            // A name made only of whitespace counts as empty here too.
            if (string.IsNullOrWhiteSpace(dateinameMitPfad))
            {
                return null;
            }
            // The name is resolved through DateiBasisOperationen.Pfad before the existence check,
            // and the file is then read whole into memory.
            var datei = DateiBasisOperationen.Pfad(dateinameMitPfad);
            return File.Exists(datei) ? File.ReadAllBytes(datei) : null;
        }

        public byte[] ReadImageFile(string pfad, string dateiname)
        {
            if (string.IsNullOrWhiteSpace(pfad) || string.IsNullOrWhiteSpace(dateiname))
            {
                return null;
            }
            // The folder is resolved through Pfad here, and the joined path is resolved again in
            // the called overload.
            return ReadImageFile(Path.Combine(DateiBasisOperationen.Pfad(pfad), dateiname));
        }
    }
}
