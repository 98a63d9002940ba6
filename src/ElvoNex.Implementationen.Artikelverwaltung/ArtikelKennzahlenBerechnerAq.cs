/*
 * Reads two figures from a list of value entries, passes them to an injected calculator's
 * BerechneAq and stores the result, rounded to two decimals, on the article's Kennzahlen.
 * SetzeWerteIn drives it: it resets and fills both figures, then writes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerAq : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
        private readonly IKennzahlenBerechner _KennzahlenBerechner;

        /// <summary>
        /// Kept between the steps of one SetzeWerteIn call; the reset in _ErmittleUmsatz stops
        /// values from a previous article carrying over.
        /// </summary>
        private decimal _Umsatz;
        private decimal _Bestand;

        /// <summary>
        /// Chains to the other constructor with a new KennzahlenBerechner, then keeps the field
        /// name list.
        /// </summary>
        public ArtikelKennzahlenBerechnerAq(IList<string> feldnamenListe)
            : this(new KennzahlenBerechner())
        {
            _Feldnamen = feldnamenListe;
        }

        public ArtikelKennzahlenBerechnerAq(IKennzahlenBerechner kennzahlenBerechner)
        {
            _KennzahlenBerechner = kennzahlenBerechner;
        }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            // Must run first, because it resets both figures before _ErmittleBestand fills
            // _Bestand.
            _ErmittleUmsatz(werte);
            _ErmittleBestand(werte);
            _SetzeAbverkaufsquote(artikel);
        }

        private void _ErmittleUmsatz(IEnumerable<KennzahlenWerteBkor> werte)
        {
            _SetzeWerteZurueck();

            // Only the first matching entry counts; with no match the figure stays 0.
            var wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.UmsWaehr);
            if (wert == null)
            {
                return;
            }

            _Umsatz = wert.Menge;
        }

        private void _SetzeWerteZurueck()
        {
            _Umsatz = 0;
            _Bestand = 0;
        }

        private void _ErmittleBestand(IEnumerable<KennzahlenWerteBkor> werte)
        {
            var wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.VkBestand);
            if (wert == null)
            {
                return;
            }

            _Bestand = wert.Menge;
        }

        private void _SetzeAbverkaufsquote(Artikeldaten artikel)
        {
            // Both figures are still computed when nothing can be written.
            if (artikel == null || artikel.Kennzahlen == null)
            {
                return;
            }

            // For example, a calculator result of 0.4567 is stored as 0.46.
            artikel.Kennzahlen.Kennzahlen_Abverkaufsquote = Math.Round(_KennzahlenBerechner.BerechneAq(_Umsatz, _Bestand), 2);
        }

        /// <summary>
        /// Names the two kinds of entry that the lookups above read.
        /// </summary>
        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>
            {
                BkorWerte.VkBestand,
                BkorWerte.UmsWaehr
            };
        }
    }
}
