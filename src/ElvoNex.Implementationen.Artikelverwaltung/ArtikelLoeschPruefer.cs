/*
 * Decides whether an article may be deleted by collecting every blocking reason into one
 * FehlerObjekt instead of stopping at the first. Stock totals from the Abes service are checked
 * quantity by quantity, then the Blgp service is asked about open documents. Each hit adds a
 * localized message looked up from StaticsResourcen.
 */
using Implementationen;
using ElvoNex.Resourcen;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelLoeschPruefer : IArtikelLoeschPruefer
    {
        private readonly IAbesService _AbesService;
        private readonly IBlgpService _BlgpService;

        /// <summary>
        /// Shared by the private checks and replaced with a fresh object at the start of every
        /// KannGeloeschtWerden call, so messages from an earlier article do not carry over.
        /// </summary>
        private FehlerObjekt _Fehler;

        public ArtikelLoeschPruefer()
            : this(new AbesImplementation(), KundenbestellungFabrik.Invoke().Erzeuge<IBlgpService>())
        { }

        public ArtikelLoeschPruefer(IAbesService abesService, IBlgpService blgpService)
        {
            _AbesService = abesService;
            _BlgpService = blgpService;
        }

        public FehlerObjekt KannGeloeschtWerden(ServerParameter parameter, int keyAgru)
        {
            _Fehler = new FehlerObjekt();
            // Both checks run whatever the first one found, so an article with stock and open
            // documents reports all of its messages.
            _PruefeBestaendeFuer(parameter, keyAgru);
            _PruefeBelegeFuer(parameter, keyAgru);

            return _Fehler;
        }

        private void _PruefeBestaendeFuer(ServerParameter parameter, int keyAgru)
        {
            Abes bestand = _AbesService.ErmittleBestandssummenFuer(parameter, keyAgru);

            _PruefeMenge(bestand.abes_m_bestand, StaticsResourcen.Resourcen["Artikel_hat_Bestand"]);
            _PruefeMenge(bestand.abes_m_dispo, StaticsResourcen.Resourcen["Artikel_hat_Dispositionen"]);
            _PruefeMenge(bestand.abes_m_leihgabe, StaticsResourcen.Resourcen["Artikel_hat_offene_Leihgaben"]);
            _PruefeMenge(bestand.abes_m_transfer, StaticsResourcen.Resourcen["Artikel_hat_offenen_Transferbestand"]);
            _PruefeMenge(bestand.abes_m_reserviert, StaticsResourcen.Resourcen["Artikel_hat_Reservierungen"]);
        }

        private void _PruefeMenge(decimal menge, string meldung)
        {
            // Only positive amounts block; zero or negative totals add nothing.
            if (menge > 0)
            {
                _Fehler.Add(meldung);
            }
        }

        private void _PruefeBelegeFuer(ServerParameter parameter, int keyAgru)
        {
            if (_BlgpService.EsExistierenOffeneBelegeFuer(parameter, keyAgru))
            {
                _Fehler.Add(StaticsResourcen.Resourcen["Artikel_in_offenen_Belegen"]);
            }
        }
    }
}
