/*
 * Fills an article's Bpar-based metrics. It runs one query through IKennzahlenAuswertungBpar and
 * passes the result to each registered calculator, each requested from the factory as
 * IArtikelKennzahlenBerechnerBpar.
 */
using GlobaleDefinitionen;
using Implementationen;


namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class WerteBerechnerBpar : WerteBerechnerBasis
    {
        private readonly IKennzahlenAuswertungBpar _Auswertung;
            
        /// <summary>
        /// The default wiring creates its own factory, evaluation and OptiImplementation; the other
        /// constructor lets all three be injected.
        /// </summary>
        public WerteBerechnerBpar() : this(new KennzahlenBerechnerFabrik(), 
                                           new KennzahlenAuswertungBpar(),
                                           new OptiImplementation())
        {
        }

        public WerteBerechnerBpar(IFabrik berechnerFabrik, IKennzahlenAuswertungBpar auswertung, IOptiService optiService) : base (optiService)
        {
            _BerechnerFabrik = berechnerFabrik;
            _Auswertung = auswertung;
            _ArtikelKennzahlenBerechner = new System.Collections.Generic.List<IArtikelKennzahlenBerechner>();
        }

        public override void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // Without calculators the query is skipped and a warning is logged, using an empty
            // user id when serverParameter is null.
            if (_EsGibtKeinenArtikelKennzahlenberechner())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, "Es konnte kein ArtikelKennzahlenberechner im WerteBerechnerBpar erzeugt werden.",
                    serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
                return;
            }

            // Queried once, then shared by every calculator in the loop.
            var werteBpar = _Auswertung.ErmittleDaten(serverParameter, artikel);

            foreach (var berechner in _ArtikelKennzahlenBerechner)
            {
                ((IArtikelKennzahlenBerechnerBpar)berechner).SetzeWerteIn(artikel, werteBpar);
            }
            
        }
        /// <summary>
        /// Only NAECHSTERLIEFERTERMIN and VERTEILUNG yield a calculator; other names give null.
        /// </summary>
        protected override IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname)
        {
            return _BerechnerFabrik.Erzeuge<IArtikelKennzahlenBerechnerBpar>(feldname);
        }
    }
}
