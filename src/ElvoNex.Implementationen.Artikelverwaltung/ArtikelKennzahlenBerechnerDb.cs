/*
 * Derives an article's contribution margin from evaluated values. SetzeWerteIn reads the stock
 * purchase value from the Bestand entry, then the purchase and actual net sales values from the
 * EkVerkauf entry. It hands all three to the IKennzahlenBerechner and stores the result, rounded
 * to two decimals, in the article's key figures. The three decimal fields carry the values between
 * these steps, so concurrent calls on one instance would mix them. ErmittleBenoetigteAuswertungen
 * lists the two evaluation kinds these steps read.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;
using System.Linq;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerDb : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
        private readonly IKennzahlenBerechner _KennzahlenBerechner;
        private decimal _EkBestand;
        private decimal _EkVerkauf;
        private decimal _VkIstNetto;

        public ArtikelKennzahlenBerechnerDb(IList<string> feldnamenListe) : this(new KennzahlenBerechner()) { _Feldnamen = feldnamenListe; }

        public ArtikelKennzahlenBerechnerDb(IKennzahlenBerechner kennzahlenBerechner) { _KennzahlenBerechner = kennzahlenBerechner; }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            // Must run first: it zeroes all three fields, so a kind missing from werte counts as 0
            // rather than the previous article's value.
            _ErmittleBestandsWerte(werte);
            _ErmittleUmsatzWerte(werte);
            _SetzeDeckungsbeitrag(artikel);
        }

        private void _ErmittleBestandsWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            _SetzeWerteZurueck();

            KennzahlenWerteBkor ekBestand = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.Bestand);
            if (ekBestand == null) return;

            _EkBestand = ekBestand.EkNetto;
        }

        private void _SetzeWerteZurueck()
        {
            _EkBestand = 0m;
            _EkVerkauf = 0m;
            _VkIstNetto = 0m;
        }

        private void _ErmittleUmsatzWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            KennzahlenWerteBkor umsatz = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.EkVerkauf);
            if (umsatz == null) return;

            _EkVerkauf = umsatz.EkNetto;
            _VkIstNetto = umsatz.VkIstNetto;
        }

        private void _SetzeDeckungsbeitrag(Artikeldaten artikel)
        {
            if (artikel == null || artikel.Kennzahlen == null) return;

           // Decimal rounding defaults to banker's rounding, so 12.345 becomes 12.34 and 12.355
           // becomes 12.36.
           artikel.Kennzahlen.Kennzahlen_Deckungsbeitrag =  
               System.Math.Round(_KennzahlenBerechner.BerechneDeckungsbeitrag(_EkVerkauf, _VkIstNetto, _EkBestand), 2);
        }

        public IList<BkorWerte> ErmittleBenoetigteAuswertungen() { return new List<BkorWerte> {BkorWerte.Bestand, BkorWerte.EkVerkauf}; }
    }
}
