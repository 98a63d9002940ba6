/*
 * Wraps file-system work as instance methods over string paths, so callers depend on this
 * interface rather than on static System.IO calls. Of the System.IO types, only DriveInfo appears
 * in the signatures.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GlobaleDefinitionen
{
    /// <summary>Die Dateioperationen der Dienste: Laufwerke, Dateien, Verzeichnisse, Zip.</summary>
    public interface IDateiBasisOperationen
    {
        string HolePfadWurzel(string pfad);
        IList<DriveInfo> HoleAlleLaufwerkeInfos();
        bool ExistiertDieDatei(string dateinameMitPfad);
        void DateiLoeschen(string dateinameMitPfad);
        void SchreibeUndFuegeByteArrayInDatei(string dateinameMitPfad, byte[] inhalt);
        void DateiKopieren(string quelle, string ziel);
        bool IstDieDateiJuengerAls(string dateinameMitPfad, DateTime zeitpunkt);
        bool ExistiertDasVerzeichnis(string pfad);
        /// <summary>
        /// rekursiv selects whether the contents go along with the directory.
        /// </summary>
        void VerzeichnisLoeschen(string pfad, bool rekursiv);
        /// <summary>
        /// Extracts the archive at zipDateinameMitPfad into zielPfad.
        /// </summary>
        void ZipDateiEntpacken(string zipDateinameMitPfad, string zielPfad);
        string FuegeZusammen(string pfad, string name);
        void SchreibeByteArrayInDatei(string dateinameMitPfad, byte[] inhalt);
        void ErstelleVerzeichnis(string pfad);
        string AendereDateiExtension(string dateiname, string extension);
    }
}
