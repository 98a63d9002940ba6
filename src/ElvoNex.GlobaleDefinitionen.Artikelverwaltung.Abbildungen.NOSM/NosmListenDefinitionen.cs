/*
 * Holds the eight column definitions of the NOSM list under list references 1 to 8, all set in the
 * constructor, and finds which of them a saved ferg list lacks.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM
{
    /// <summary>Die Spalten der NOSM-Liste (Listentyp NOSM) nach Listenreferenz (ferg_listenreferenz).</summary>
    public class NosmListenDefinitionen : Dictionary<int, ListenDefinition>
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each list reference may
        /// appear in only one _Fuege call.
        /// </summary>
        public NosmListenDefinitionen()
        {
            _Fuege(1, "FormatierteArtikelNr", "ArtikelNr", "Artikelnummer");
            _Fuege(2, "fili_fili", "Filiale", "Text");
            _Fuege(3, "fili_kurz", "FilialeKurz", "Text");
            _Fuege(4, "lief_key_lief", "Lieferant", "Text");
            _Fuege(5, "VorschlagMenge", "Vorschlagsmenge", "Text");
            _Fuege(6, "VorschlagEkNetto", "EkNetto", "Dezimal");
            _Fuege(7, "MBM", "Mindestbestellmenge", "Dezimal");
            _Fuege(8, "MBW", "Mindestbestellwert", "Dezimal");
        }

        /// <summary>Die Definitionen, zu denen die Liste keine Spalte hat.</summary>
        public Dictionary<int, ListenDefinition> ErmittleFehlendeDefinitionen(IEnumerable<Ferg> fergListe)
        {
            // Example: ferg rows with references 1, 2 and 5 leave 3, 4, 6, 7 and 8 in the result,
            // and an empty ferg list leaves all eight.
            var vorhanden = fergListe.Select(x => (int)x.ferg_listenreferenz).ToList();
            // The result is a new dictionary, so adding or removing entries there does not change
            // this one, but the ListenDefinition objects are shared.
            return this.Where(x => !vorhanden.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
        }

        private void _Fuege(int listenreferenz, string feldname, string resourceKey, string anzeigetyp)
        {
            Add(listenreferenz, new ListenDefinition { Feldname = feldname, ResourceKey = resourceKey, Anzeigetyp = anzeigetyp });
        }
    }
}
