using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen.Interfaces;

namespace Implementationen
{
    /// <summary>
    /// Sagt, ob ein Sammeldruck-Filter (auch in Filterlisten) Artikelmerkmale oder die Bestellnummer des Artikels
    /// (Felder von agru und aaus, etwa aaus_lianr) einschraenkt; sonst filtert er Auftraege (bkop, bpag).
    /// </summary>
    public class VerwendeterFilterErmittler : IVerwendeterFilterErmittler
    {
        private static readonly string[] _Artikelfelder = { "agru_", "aaus_" };

        public bool WurdeNachMerkmaleOderBestellNrGefiltert(IList<Filterkriterium> filter)
        {
            return filter != null && filter.Any(x => _IstArtikelfeld(x.Tabellenfeld) || WurdeNachMerkmaleOderBestellNrGefiltert(x.FilterListe));
        }

        private static bool _IstArtikelfeld(string feld)
        {
            return feld != null && _Artikelfelder.Any(x => feld.StartsWith(x, StringComparison.OrdinalIgnoreCase));
        }
    }
}
