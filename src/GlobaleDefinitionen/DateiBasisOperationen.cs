/*
 * Wraps file system calls behind IDateiBasisOperationen. Most members first pass each path through
 * Pfad, so Windows-style paths with backslashes also work where the separator is a slash, and then
 * hand it to System.IO or ZipFile. HolePfadWurzel instead matches the full path against the names
 * of the ready drives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace GlobaleDefinitionen
{
    public class DateiBasisOperationen : IDateiBasisOperationen
    {
        /// <summary>Ein Pfad der Windows-Anwendung ("\\" als Trenner) auf dieser Plattform.</summary>
        public static string Pfad(string pfad)
        {
            // Only a platform whose separator is not a backslash changes anything: there "D:\a\b"
            // becomes "D:/a/b"; null stays null.
            return pfad == null || Path.DirectorySeparatorChar == '\\' ? pfad : pfad.Replace('\\', Path.DirectorySeparatorChar);
        }

        public string HolePfadWurzel(string pfad)
        {
            // GetFullPath resolves relative parts first, so "a/../b" is compared as the absolute
            // path of b.
            var pfadVoll = Path.GetFullPath(Pfad(pfad));
            // Das Laufwerk ist der Einhaengepunkt, der den Pfad am laengsten umfasst ("C:\" unter Windows, "/" oder "/mnt/x" sonst).
            return HoleAlleLaufwerkeInfos().Select(x => x.Name)
                .Where(x => pfadVoll.StartsWith(x))
                .OrderByDescending(x => x.Length)
                .FirstOrDefault() ?? Path.GetPathRoot(pfadVoll);
        }

        public IList<DriveInfo> HoleAlleLaufwerkeInfos()
        {
            // Drives that are not ready are left out, so only usable mount points are candidates
            // in HolePfadWurzel.
            return DriveInfo.GetDrives().Where(x => x.IsReady).ToList();
        }

        public bool ExistiertDieDatei(string dateinameMitPfad)
        {
            return File.Exists(Pfad(dateinameMitPfad));
        }

        public void DateiLoeschen(string dateinameMitPfad)
        {
            File.Delete(Pfad(dateinameMitPfad));
        }

        public void SchreibeUndFuegeByteArrayInDatei(string dateinameMitPfad, byte[] inhalt)
        {
            // FileMode.Append creates a missing file and writes at its end, so repeated calls
            // build one file piece by piece.
            using (var strom = new FileStream(Pfad(dateinameMitPfad), FileMode.Append, FileAccess.Write))
            {
                strom.Write(inhalt, 0, inhalt.Length);
            }
        }

        public void SchreibeByteArrayInDatei(string dateinameMitPfad, byte[] inhalt)
        {
            // WriteAllBytes replaces any existing content, unlike the appending method above.
            File.WriteAllBytes(Pfad(dateinameMitPfad), inhalt);
        }

        public void ErstelleVerzeichnis(string pfad)
        {
            Directory.CreateDirectory(Pfad(pfad));
        }

        public string AendereDateiExtension(string dateiname, string extension)
        {
            // The name is used as given, without Pfad; a null extension removes the existing one.
            return Path.ChangeExtension(dateiname, extension);
        }

        public void DateiKopieren(string quelle, string ziel)
        {
            // The third argument true overwrites an existing target file.
            File.Copy(Pfad(quelle), Pfad(ziel), true);
        }

        public bool IstDieDateiJuengerAls(string dateinameMitPfad, DateTime zeitpunkt)
        {
            // Strictly later only: a write time equal to zeitpunkt gives false.
            return File.GetLastWriteTime(Pfad(dateinameMitPfad)) > zeitpunkt;
        }

        public bool ExistiertDasVerzeichnis(string pfad)
        {
            return Directory.Exists(Pfad(pfad));
        }

        public void VerzeichnisLoeschen(string pfad, bool rekursiv)
        {
            // With rekursiv false a non-empty directory is not deleted and the call throws.
            Directory.Delete(Pfad(pfad), rekursiv);
        }

        public void ZipDateiEntpacken(string zipDateinameMitPfad, string zielPfad)
        {
            ZipFile.ExtractToDirectory(Pfad(zipDateinameMitPfad), Pfad(zielPfad));
        }

        /// <summary>Pfad und Name (Datei oder Unterordner, auch "a\\b") zusammengefuegt, mit dem Trenner dieser Plattform.</summary>
        public string FuegeZusammen(string pfad, string name)
        {
            // A null part becomes empty, and an absolute name replaces pfad entirely, as
            // Path.Combine does.
            return Path.Combine(Pfad(pfad) ?? string.Empty, Pfad(name) ?? string.Empty);
        }
    }
}
