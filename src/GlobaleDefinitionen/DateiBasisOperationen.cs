using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace GlobaleDefinitionen
{
    public class DateiBasisOperationen : IDateiBasisOperationen
    {
        public string HolePfadWurzel(string pfad)
        {
            var pfadVoll = Path.GetFullPath(pfad);
            // Das Laufwerk ist der Einhaengepunkt, der den Pfad am laengsten umfasst ("C:\" unter Windows, "/" oder "/mnt/x" sonst).
            return HoleAlleLaufwerkeInfos().Select(x => x.Name)
                .Where(x => pfadVoll.StartsWith(x))
                .OrderByDescending(x => x.Length)
                .FirstOrDefault() ?? Path.GetPathRoot(pfadVoll);
        }

        public IList<DriveInfo> HoleAlleLaufwerkeInfos()
        {
            return DriveInfo.GetDrives().Where(x => x.IsReady).ToList();
        }

        public bool ExistiertDieDatei(string dateinameMitPfad)
        {
            return File.Exists(dateinameMitPfad);
        }

        public void DateiLoeschen(string dateinameMitPfad)
        {
            File.Delete(dateinameMitPfad);
        }

        public void SchreibeUndFuegeByteArrayInDatei(string dateinameMitPfad, byte[] inhalt)
        {
            using (var strom = new FileStream(dateinameMitPfad, FileMode.Append, FileAccess.Write))
            {
                strom.Write(inhalt, 0, inhalt.Length);
            }
        }

        public bool ExistiertDasVerzeichnis(string pfad)
        {
            return Directory.Exists(pfad);
        }

        public void VerzeichnisLoeschen(string pfad, bool rekursiv)
        {
            Directory.Delete(pfad, rekursiv);
        }

        public void ZipDateiEntpacken(string zipDateinameMitPfad, string zielPfad)
        {
            ZipFile.ExtractToDirectory(zipDateinameMitPfad, zielPfad);
        }
    }
}
