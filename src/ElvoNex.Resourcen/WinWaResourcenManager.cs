/*
 * Message texts are read once per process from the embedded Resourcen.txt into a static dictionary
 * that all instances share. The indexer looks keys up there, and SetzeKulturAusSprache changes
 * only the thread's UI culture. The loaded texts are the same whichever culture is set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace ElvoNex.Resourcen
{
    /// <summary>Meldungstexte nach Schluessel aus Resourcen.txt; ein Schluessel ohne Text kommt als er selbst zurueck.</summary>
    public class WinWaResourcenManager : IWinWaResourcenManager
    {
        private static readonly Dictionary<string, string> _Texte = _LadeTexte();

        /// <summary>Ein Resourcenmanager mit der Kultur der Sprache (leer: de-DE).</summary>
        public static WinWaResourcenManager ErstelleResourcenManager(string sprache)
        {
            var manager = new WinWaResourcenManager();
            manager.SetzeKulturAusSprache(sprache);
            return manager;
        }

        public string this[string schluessel]
        {
            get
            {
                string text;
                // Unknown keys come back unchanged, so "FooBar" gives "FooBar", and null gives
                // null.
                return schluessel != null && _Texte.TryGetValue(schluessel, out text) ? text : schluessel;
            }
        }

        /// <summary>Setzt nur die Sprache der Texte; die Kultur des Threads bleibt (Mono fuellt sie dabei sonst aus dem Gebietsschema des Prozesses).</summary>
        public void SetzeKulturAusSprache(string sprache)
        {
            // The current culture is saved here and restored at the end, so the thread's number
            // and date formats stay as they were.
            var kultur = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(string.IsNullOrEmpty(sprache) ? "de-DE" : sprache);
            }
            catch (CultureNotFoundException)
            {
                // An unknown culture name falls back to de-DE instead of throwing.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            }
            Thread.CurrentThread.CurrentCulture = kultur;
        }

        private static Dictionary<string, string> _LadeTexte()
        {
            var texte = new Dictionary<string, string>();
            using (var strom = typeof(WinWaResourcenManager).Assembly.GetManifestResourceStream("ElvoNex.Resourcen.Resourcen.txt"))
            using (var leser = new StreamReader(strom))
            {
                string zeile;
                while ((zeile = leser.ReadLine()) != null)
                {
                    // Lines are split at the first '=', so "A=b=c" gives key A and text "b=c".
                    // Lines without a key before '=' or starting with # are skipped, and a later
                    // duplicate key overwrites an earlier one.
                    var trenner = zeile.IndexOf('=');
                    if (trenner > 0 && !zeile.StartsWith("#"))
                    {
                        texte[zeile.Substring(0, trenner)] = zeile.Substring(trenner + 1);
                    }
                }
            }
            return texte;
        }
    }
}
