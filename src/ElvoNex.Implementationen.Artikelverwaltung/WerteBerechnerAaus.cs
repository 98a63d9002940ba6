/*
 * Fills an article's Aaus-based metrics. It runs one evaluation query through
 * IKennzahlenAuswertungAaus, and every registered per-field calculator then writes from that
 * result into the article. The per-field calculators are requested from the factory as
 * IArtikelKennzahlenBerechnerAaus.
 */
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class WerteBerechnerAaus : WerteBerechnerBasis
    {
        private readonly IKennzahlenAuswertungAaus _Auswertung;

        /// <summary>
        /// The default wiring creates its own factory, evaluation and OptiImplementation; the other
        /// constructor lets all three be injected.
        /// </summary>
        public WerteBerechnerAaus() : this(new KennzahlenBerechnerFabrik(), new KennzahlenAuswertungAaus(), new OptiImplementation())
        {
        }

        public WerteBerechnerAaus(IFabrik berechnerFabrik, IKennzahlenAuswertungAaus auswertung, IOptiService optiService) : base (optiService)
        {
            _BerechnerFabrik = berechnerFabrik;
            _Auswertung = auswertung;
            _ArtikelKennzahlenBerechner = new System.Collections.Generic.List<IArtikelKennzahlenBerechner>();
        }

        public override void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // With no calculators the query is skipped and only a warning is written; a null
            // serverParameter logs an empty user id.
            if (_EsGibtKeinenArtikelKennzahlenberechner())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, "Es konnte kein ArtikelKennzahlenberechner im WerteBerechnerAaus erzeugt werden.",
                    serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
                return;
            }
            
            // Fetched once and shared by all calculators. The cast below assumes every list entry
            // implements the Aaus interface.
            var werteAaus = _Auswertung.ErmittleDaten(serverParameter, artikel);

            foreach (var berechner in _ArtikelKennzahlenBerechner)
            {
                ((IArtikelKennzahlenBerechnerAaus)berechner).SetzeWerteIn(artikel, werteAaus);
            }

       
        }



        /// <summary>
        /// Only LETZTERWARENEINGANG yields a calculator here; any other name gives null from the
        /// factory.
        /// </summary>
        protected override IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname)
        {
            return _BerechnerFabrik.Erzeuge<IArtikelKennzahlenBerechnerAaus>(feldname);
        }
    }
}
