/*
 * Builds a fixed map of ten return-list columns and reports which of them a saved column list
 * lacks.
 */
using System.Collections.Generic;
using System.Linq;

namespace GlobaleDefinitionen
{
    /// <summary>Die Spalten der Retourenuebersicht (Listentyp RET) nach Listenreferenz (ferg_listenreferenz).</summary>
    public class RetListenDefinitionen : Dictionary<int, ListenDefinition>
    {
        public RetListenDefinitionen()
        {
            // Add throws ArgumentException on a repeated key, so each reference number may appear
            // only once here.
            _Fuege(1, "rvwp_retourennummer", "Retourennummer", "Text");
            _Fuege(2, "rvwp_anlagedatum", "Anlagedatum", "Datum");
            _Fuege(3, "agru_anr", "ArtikelNr", "Artikelnummer");
            _Fuege(4, "agru_bez", "Bezeichnung", "Text");
            _Fuege(5, "lief_kurz", "Lieferant", "Text");
            _Fuege(6, "rvwp_menge", "Menge", "Dezimal");
            _Fuege(7, "rvwp_gutschriftswert", "Gutschriftswert", "Dezimal");
            _Fuege(8, "rvwp_status_lieferant", "StatusLieferant", "Text");
            _Fuege(9, "rvwp_status_kunde", "StatusKunde", "Text");
            _Fuege(10, "rvwp_retourenart", "Retourenart", "Text");
        }

        /// <summary>Die Definitionen, zu denen die Liste keine Spalte hat.</summary>
        public Dictionary<int, ListenDefinition> ErmittleFehlendeDefinitionen(IEnumerable<Ferg> fergListe)
        {
            var vorhanden = fergListe.Select(x => (int)x.ferg_listenreferenz).ToList();
            // With saved references 1, 2 and 5, the result is a new dictionary holding 3, 4 and 6
            // to 10, seven entries; references outside 1 to 10 and duplicates change nothing, and
            // a null list makes Select throw.
            return this.Where(x => !vorhanden.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
        }

        private void _Fuege(int listenreferenz, string feldname, string resourceKey, string anzeigetyp)
        {
            Add(listenreferenz, new ListenDefinition { Feldname = feldname, ResourceKey = resourceKey, Anzeigetyp = anzeigetyp });
        }
    }
}
