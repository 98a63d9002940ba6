/*
 * Sets the article's last-order figure from precomputed evaluation values. SetzeWerteIn first
 * writes null into the figure and clears the stored date. It then takes LetztesBestelldatum from
 * the first LetzterDispo entry and writes it back only if that entry was found. Because of this
 * reset, an article with no such entry ends up with a null figure instead of an earlier date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerLd : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
        private DateTime? _LetztesDispodatum;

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
            // The null case needs no write here, because _SetzeWerteZurueck has already stored
            // null.
            if (!_LetztesDispodatum.HasValue) return;
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _SetzeKennzahl(_LetztesDispodatum);
        }

        /// <summary>
        /// Names the single evaluation this calculator expects to find in werte.
        /// </summary>
        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>
            {
                BkorWerte.LetzterDispo,
            };
        }

        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            KennzahlenWerteBkor wert;

            // Only the first LetzterDispo entry counts; a null werte list makes FirstOrDefault
            // throw ArgumentNullException.
            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LetzterDispo);
            if (wert == null) return;
            _LetztesDispodatum = wert.LetztesBestelldatum;
        }

        private void _SetzeWerteZurueck()
        {
            _SetzeKennzahl(null);
            _LetztesDispodatum = null;
        }

        private void _SetzeKennzahl(DateTime? wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_LetzteBestellung = wert;
        }

        /// <summary>
        /// Returns false for any field name; this class fills its figure through SetzeWerteIn
        /// instead.
        /// </summary>
        public override bool ExistiertBerechnungFuer(string feldname)
        {
            return false;
        }
    }
}
