/*
 * Loads the Rvwp key figures of one article through an IRvwpService after checking and storing the
 * server parameters and the article. The parameterless constructor uses RvwpImplementation, and
 * the other constructor takes an injected service.
 */
using System;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenAuswertungRvwp : IKennzahlenAuswertungRvwp
    {
        private readonly IRvwpService _RvwpImplementation;
        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;

        public KennzahlenAuswertungRvwp() : this(new RvwpImplementation())
        {
        }

        public KennzahlenAuswertungRvwp(IRvwpService rvwpImplementation)
        {
            _RvwpImplementation = rvwpImplementation;
        }

        public KennzahlenWerteRvwp ErmittleDaten(ServerParameter serverParameter, Artikeldaten artikel)
        {
            _UebernehmeParameter(serverParameter, artikel);
            return _ErmittleKennzahlWerteBpar();
        }

        /// <summary>
        /// Throws ArgumentNullException for a null parameter or article before anything is stored,
        /// so a failed call leaves the fields from the previous call in place.
        /// </summary>
        private void _UebernehmeParameter(ServerParameter serverParameter, Artikeldaten artikel)
        {
            if (serverParameter == null)
                throw new ArgumentNullException("serverParameter");
            if (artikel == null)
                throw new ArgumentNullException("artikel");

            _ServerParameter = serverParameter;
            _Artikel = artikel;
        }

        private KennzahlenWerteRvwp _ErmittleKennzahlWerteBpar()
        {
            // The article must carry Grunddaten and Ausfuehrung. The aaus key is cast to byte, and
            // in an unchecked context values above 255 wrap around, so 300 becomes 44.
            return _RvwpImplementation.HoleKennzahlenWerte(_ServerParameter, _Artikel.Grunddaten.agru_key_agru,
                (byte)_Artikel.Ausfuehrung.aaus_key_aaus);
        }
    }
}
