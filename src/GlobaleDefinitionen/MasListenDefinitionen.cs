using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Die Spalten, die die MAS-Merkmalsbearbeitung immer braucht, auch wenn der Anwender sie nicht gewaehlt hat (nicht angezeigt):
    /// die Schluessel der Ausfuehrung und, wenn die Saison gewaehlt ist, das Jahreszeitkennzeichen, das mit ihr uebernommen wird.
    /// </summary>
    public class MasListenDefinitionen : Dictionary<int, ListenDefinition>
    {
        public MasListenDefinitionen(IEnumerable<Aein> einstellungen)
        {
            _Fuege(1, "agru_key_agru");
            _Fuege(2, "aaus_key_aaus");
            if (SpaltenAus(einstellungen).Contains("agru_key_saison"))
            {
                _Fuege(3, "agru_jzkz");
            }
        }

        /// <summary>Die Definitionen, deren Feld unter den Spalten der Einstellungen fehlt.</summary>
        public Dictionary<int, ListenDefinition> ErmittleFehlendeDefinitionen(IEnumerable<Aein> einstellungen)
        {
            var vorhanden = SpaltenAus(einstellungen);
            return this.Where(x => !vorhanden.Contains(x.Value.Feldname)).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>Die Spalten der Einstellungen (aein_spalten, durch Komma getrennt), klein geschrieben.</summary>
        public static List<string> SpaltenAus(IEnumerable<Aein> einstellungen)
        {
            return einstellungen.Where(x => !string.IsNullOrWhiteSpace(x.aein_spalten))
                .SelectMany(x => x.aein_spalten.Split(','))
                .Select(x => x.Trim().ToLowerInvariant()).ToList();
        }

        private void _Fuege(int nummer, string feldname)
        {
            Add(nummer, new ListenDefinition { Feldname = feldname, NichtAnzeigen = true });
        }
    }
}
