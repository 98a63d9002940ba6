/*
 * Bundles the data shapes of the article administration view with the Vorgaenge helper. Vorgaenge
 * keeps one private list: WaehleVorgaengeAus rebuilds it from a BuchungsVorgaenge value, and
 * AusgewaehlteVorgaengeInArray copies it out. WaehleVorgaengeAus must run first, or the array is
 * empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel der Artikelverwaltung mit Bestaenden, NOS-Status, Lieferant und Aktionen.</summary>
    [DataContract]
    public class AvwArtikel : AbbildungBasis
    {
        [DataMember] public Artikel Artikel { get; set; }
        [DataMember] public AbesGG Bestaende { get; set; }
        [DataMember] public NosInfo NosInfo { get; set; }
        [DataMember] public Lief Lieferant { get; set; }
        [DataMember] public IList<ArtikelAktion> ArtikelAktionen { get; set; }
    }

    /// <summary>Die Bestaende (abes) einer Artikelausfuehrung mit den Groessen ihres Groessengangs (grps).</summary>
    [DataContract]
    public class AbesGG
    {
        [DataMember] public IList<Grps> Groessen { get; set; }
        [DataMember] public IList<Abes> Bestaende { get; set; }
    }

    /// <summary>Welche Spalten die Artikelverwaltung zeigt.</summary>
    public enum SichtbareSpaltenArt
    {
        Alle
    }

    /// <summary>Die Bestandsarten (VorgangAuswahl), die ein Buchungsvorgang betrifft.</summary>
    public class Vorgaenge
    {
        private readonly List<VorgangAuswahl> _Ausgewaehlt = new List<VorgangAuswahl>();

        public void WaehleVorgaengeAus(BuchungsVorgaenge vorgang)
        {
            // Clearing first makes each call replace the previous choice instead of adding to it.
            _Ausgewaehlt.Clear();
            // Dispo selects two entries; after Dispo the array holds Dispoabgang, then
            // DisponiblitaetsMinusBuchung, in that order.
            if (vorgang == BuchungsVorgaenge.Dispo)
            {
                _Ausgewaehlt.Add(VorgangAuswahl.Dispoabgang);
                _Ausgewaehlt.Add(VorgangAuswahl.DisponiblitaetsMinusBuchung);
            }
            else if (vorgang == BuchungsVorgaenge.WareneingangBuchen || vorgang == BuchungsVorgaenge.AbstimmungBuchen || vorgang == BuchungsVorgaenge.AbstimmungAbschliessen)
            {
                // The three posting and matching values all map to Wareneingang alone, and any
                // other BuchungsVorgaenge value leaves the list empty.
                _Ausgewaehlt.Add(VorgangAuswahl.Wareneingang);
            }
        }

        public VorgangAuswahl[] AusgewaehlteVorgaengeInArray()
        {
            // ToArray returns a new array, so callers cannot change the stored selection through
            // it.
            return _Ausgewaehlt.ToArray();
        }
    }

    /// <summary>Die Bestaende einer Artikelausfuehrung im Groessengrid.</summary>
    public interface IGGService
    {
        /// <summary>
        /// Implementations return an AbesGG for one article key pair and the size run given in gg.
        /// </summary>
        AbesGG LadeAbesFuerAvw(ServerParameter parameter, int keyAgru, byte keyAaus, string gg);
    }
}
