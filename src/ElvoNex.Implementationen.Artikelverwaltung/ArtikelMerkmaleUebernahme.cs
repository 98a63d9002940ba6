/*
 * Base for copying one feature from an overview record onto an article: Uebernehme stores the
 * server parameters, lets the subclass copy values, then may mark the article changed. Copies made
 * through _UebernehmeGeaenderten set the flag that decides that status.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung
{
    using global::GlobaleDefinitionen;

    public abstract class ArtikelMerkmaleUebernahme : IArtikelMerkmaleUebernahme
    {
        protected ServerParameter _ServerParameter;

        protected bool _Veraendert;
        public abstract string Feldname();

        protected abstract void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht);
        public void Uebernehme(ServerParameter serverParameter, Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            _ServerParameter = serverParameter;
            _Uebernehme(artikel, masArtikelUebersicht);

            // The article status is reconsidered only when base data or variant is Veraendert, or
            // attributes are anything but Unveraendert.
            if ((artikel.Grunddaten.Status != ElementStatus.Veraendert)
                && (artikel.Ausfuehrung.Status != ElementStatus.Veraendert)
                && (artikel.Attribute.Status == ElementStatus.Unveraendert))
            {
                return;
            }

            artikel.Status = _SetzeStatusAufVeraendert(artikel.Status);
        }

        protected abstract void _SetzeStatusAufVeraendert(Artikel artikel);

        protected ElementStatus _SetzeStatusAufVeraendert(ElementStatus status)
        {
            // New or deleted articles keep their status; e.g. Unveraendert with the flag set
            // becomes Veraendert, Neu stays Neu.
            if (_Veraendert && status != ElementStatus.Geloescht && status != ElementStatus.Neu)
            {
                return ElementStatus.Veraendert;
            }

            return status;
        }

        protected T _UebernehmeGeaenderten<T>(T orgWert, T geaenderterWert)
        {
            // The flag is reset on every call, so it reflects only the most recent comparison.
            _Veraendert = false;

            if (Equals(orgWert, geaenderterWert))
            {
                return orgWert;
            }

            _Veraendert = true;
            return geaenderterWert;
        }
    }
}
