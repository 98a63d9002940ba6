/*
 * Base for handlers that write artikel.Attribute: it wraps each subclass's copy step with a null
 * guard and then puts the change mark on Attribute.Status.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public abstract class ArtikelMerkmaleUebernahmeAttr : ArtikelMerkmaleUebernahme
    {
        protected override void _SetzeStatusAufVeraendert(Artikel artikel)
        {
            artikel.Attribute.Status = _SetzeStatusAufVeraendert(artikel.Attribute.Status);
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // With no Attribute record, neither the subclass copy nor the status update runs, so
            // the article stays as it was.
            if (artikel.Attribute == null)
            {
                return;
            }

            _UebernehmeAttr(artikel, masArtikelUebersicht);

            _SetzeStatusAufVeraendert(artikel);
        }

        /// <summary>
        /// Subclasses copy their value here, after Attribute has been checked as non-null; the
        /// caller then sets the status.
        /// </summary>
        protected abstract void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht);
    }
}
