/*
 * Base for handlers that write article Grunddaten: it routes the change mark to Grunddaten.Status
 * and rebuilds the combined fedas code from its parts.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public abstract class ArtikelMerkmaleUebernahmeAgru : ArtikelMerkmaleUebernahme
    {
        protected override void _SetzeStatusAufVeraendert(Artikel artikel)
        {
            artikel.Grunddaten.Status = _SetzeStatusAufVeraendert(artikel.Grunddaten.Status);
        }

        /// <summary>
        /// Concatenates fkat, ferl, fhpt and funt in that order; for example "1", "23", "45" and
        /// "6" give "123456".
        /// </summary>
        protected void _AktualisiereFedas(Artikel artikel)
        {
            artikel.Grunddaten.agru_fedas = artikel.Grunddaten.agru_fkat + artikel.Grunddaten.agru_ferl +
                artikel.Grunddaten.agru_fhpt + artikel.Grunddaten.agru_funt;
        }
    }
}
