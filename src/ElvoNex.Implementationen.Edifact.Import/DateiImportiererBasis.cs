using System;
using System.IO;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact.Import
{
    /// <summary>
    /// Basis der Dateiimporte: die abgeleitete Klasse importiert die aktuelle Datei und setzt dabei die Endung der Dateien, die sie liest.
    /// Eine so gelesene Datei wird danach im Unterverzeichnis Old mit der Endung .OLD abgelegt.
    /// </summary>
    public abstract class DateiImportiererBasis
    {
        protected ServerParameter _ServerParameter;
        protected string _Dateiname;
        protected string _Dateiendung;

        public void Importiere(ServerParameter serverParameter, string dateiname)
        {
            _ServerParameter = serverParameter;
            _Dateiname = dateiname;
            _Dateiendung = null;
            _ImportiereDieAktuelleDatei();
            _LegeDieAktuelleDateiAb();
        }

        protected abstract void _ImportiereDieAktuelleDatei();

        private void _LegeDieAktuelleDateiAb()
        {
            var datei = _Dateiname.Replace('\\', Path.DirectorySeparatorChar);
            if (_Dateiendung == null || !datei.EndsWith(_Dateiendung, StringComparison.OrdinalIgnoreCase) || !File.Exists(datei))
            {
                return;
            }
            var verzeichnis = Path.Combine(Path.GetDirectoryName(datei), "Old");
            Directory.CreateDirectory(verzeichnis);
            var ziel = Path.Combine(verzeichnis, Path.GetFileNameWithoutExtension(datei) + ".OLD");
            File.Delete(ziel);
            File.Move(datei, ziel);
        }
    }
}
