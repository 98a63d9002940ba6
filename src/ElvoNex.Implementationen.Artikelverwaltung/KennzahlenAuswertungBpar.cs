/*
 * Fetches the Bpar key figures for an article variant. ErmittleDaten checks the server parameters
 * and the article and stores them. It then passes the article key and the variant key to the
 * IBparService and returns that result unchanged.
 */
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using System;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenAuswertungBpar : IKennzahlenAuswertungBpar
    {
        private readonly IBparService _BparImplementation;
        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;

        public KennzahlenAuswertungBpar() : this(new BparImplementation()) { }

        public KennzahlenAuswertungBpar(IBparService bparImplementation) { _BparImplementation = bparImplementation; }

        public KennzahlenWerteBpar ErmittleDaten(ServerParameter serverParameter, Artikeldaten artikel)
        {
            _UebernehmeParameter(serverParameter, artikel);
            return _ErmittleKennzahlWerteBpar();
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // Both null checks run before the fields are set, so a rejected call leaves the
            // previous values in place.
            if (serverParameter == null) throw new ArgumentNullException("serverParameter");
            if (artikel == null) throw new ArgumentNullException("artikel");

            _ServerParameter = serverParameter;
            _Artikel = artikel;
        }

        private KennzahlenWerteBpar _ErmittleKennzahlWerteBpar()
        {
            // Grunddaten and Ausfuehrung must be set on the article; only the article itself is
            // checked for null.
            return _BparImplementation.HoleKennzahlenWerte(_ServerParameter, _Artikel.Grunddaten.agru_key_agru, _Artikel.Ausfuehrung.aaus_key_aaus);
        }
    }
}
