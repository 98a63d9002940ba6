/*
 * Sets the article's last-sale figure from precomputed evaluation values. SetzeWerteIn writes null
 * into the figure and clears the stored date, then takes LetztesVerkaufsdatum from the first
 * LetzterVerkauf entry. It writes that date back only when it has a value, so an article with no
 * such entry ends up with a null figure rather than a date from an earlier call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerLv : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
        private DateTime? _LetztesVerkaufsdatum;

        private Artikeldaten _Artikel;

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            _Artikel = artikel;
            _SetzeWerteZurueck();
            _ErmittlWerte(werte);
            _SetzeKennzahl();
        }

        private void _SetzeKennzahl()
        {
            // A missing date needs no write, since the reset has already stored null in the
            // figure.
            if (!_LetztesVerkaufsdatum.HasValue) return;
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _SetzeKennzahl(_LetztesVerkaufsdatum);
        }

        /// <summary>
        /// Names the single evaluation this calculator expects to find in werte.
        /// </summary>
        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>
            {
                BkorWerte.LetzterVerkauf,
            };
        }

        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            KennzahlenWerteBkor wert;

            // Only the first LetzterVerkauf entry counts; a null werte list makes FirstOrDefault
            // throw ArgumentNullException.
            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LetzterVerkauf);
            if (wert == null) return;
            _LetztesVerkaufsdatum = wert.LetztesVerkaufsdatum;
        }

        private void _SetzeWerteZurueck()
        {
            _SetzeKennzahl(null);
            _LetztesVerkaufsdatum = null;
        }

        private void _SetzeKennzahl(DateTime? wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_LetzterVerkauf = wert;
        }

        /// <summary>
        /// Returns false for any field name; the figure is filled only through SetzeWerteIn.
        /// </summary>
        public override bool ExistiertBerechnungFuer(string feldname)
        {
            return false;
        }

    }
}
