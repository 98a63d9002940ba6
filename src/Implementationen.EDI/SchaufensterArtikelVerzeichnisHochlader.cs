/*
 * Uploads every file of a directory by FTP to the address configured under a key and deletes each
 * file after its upload. The key comes from the overridable _Schluessel, so a derived class reads
 * a different set of App.config entries. Files are handled one at a time, so if one upload fails,
 * the files before it are already deleted and the rest remain.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using ElvoNex;
using ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces;
using GlobaleDefinitionen;

namespace Implementationen.EDI
{
    /// <summary>
    /// Laedt jede Datei eines Verzeichnisses per FTP auf den Server des Schaufensters hoch und loescht sie danach.
    /// Adresse und Anmeldung stehen in App.config: {Schluessel}Ftp (ftp://host:port/ordner/), {Schluessel}FtpBenutzer, {Schluessel}FtpPasswort.
    /// </summary>
    public class SchaufensterArtikelVerzeichnisHochlader : ISchaufensterArtikelVerzeichnisHochlader
    {
        /// <summary>
        /// This is the prefix of the App.config keys; a derived class overrides it to target
        /// another server.
        /// </summary>
        protected virtual string _Schluessel
        {
            get { return "Schaufenster"; }
        }

        public void LadeVerzeichnisHoch(ServerParameter serverParameter, string verzeichnis)
        {
            var ziel = ConfigurationManager.AppSettings[_Schluessel + "Ftp"];
            // Only the address is required, and missing user or password entries are passed on as
            // null.
            if (string.IsNullOrEmpty(ziel))
            {
                throw new InvalidOperationException("In App.config fehlt die FTP-Adresse " + _Schluessel + "Ftp.");
            }
            var anmeldung = new NetworkCredential(ConfigurationManager.AppSettings[_Schluessel + "FtpBenutzer"], ConfigurationManager.AppSettings[_Schluessel + "FtpPasswort"]);
            // The directory is resolved through DateiBasisOperationen.Pfad, and only files
            // directly in it are uploaded, not those in subdirectories.
            foreach (var datei in Directory.GetFiles(DateiBasisOperationen.Pfad(verzeichnis)))
            {
                _LadeHoch(datei, new Uri(new Uri(ziel), Path.GetFileName(datei)), anmeldung);
                // Deletion comes after the upload, so a file whose upload throws stays in the
                // directory.
                File.Delete(datei);
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Hochgeladen: " + datei, serverParameter.UserId, GetType().Name);
            }
        }

        private static void _LadeHoch(string datei, Uri ziel, NetworkCredential anmeldung)
        {
            var anfrage = (FtpWebRequest)WebRequest.Create(ziel);
            anfrage.Method = WebRequestMethods.Ftp.UploadFile;
            anfrage.Credentials = anmeldung;
            anfrage.UsePassive = true;
            // The whole file is read into memory and written to the request stream in one go.
            var inhalt = File.ReadAllBytes(datei);
            using (var strom = anfrage.GetRequestStream())
            {
                strom.Write(inhalt, 0, inhalt.Length);
            }
            // The response is fetched only to complete the transfer and is disposed at once; an
            // FTP error status surfaces here as a WebException.
            using ((FtpWebResponse)anfrage.GetResponse())
            {
            }
        }
    }
}
