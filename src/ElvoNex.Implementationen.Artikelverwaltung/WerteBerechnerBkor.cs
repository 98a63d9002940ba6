/*
 * Fills an article's Bkor-based metrics in three steps. First it collects the evaluation areas
 * each registered calculator needs, then it queries all of them in a single call. Finally every
 * calculator writes its values from the shared data together with the options obtained from the
 * base class.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class WerteBerechnerBkor : WerteBerechnerBasis
    {
        private readonly IKennzahlenAuswertungBkor _Auswertung;

        /// <summary>
        /// The default wiring creates its own factory, evaluation and OptiImplementation; the other
        /// constructor lets all three be injected.
        /// </summary>
        public WerteBerechnerBkor() : this(new KennzahlenBerechnerFabrik(), new KennzahlenAuswertungBkor(), new OptiImplementation())
        {
        }

        public WerteBerechnerBkor(IFabrik berechnerFabrik, IKennzahlenAuswertungBkor auswertung, IOptiService optiService) : base(optiService)
        {
            _BerechnerFabrik = berechnerFabrik;
            _Auswertung = auswertung;
            _ArtikelKennzahlenBerechner = new System.Collections.Generic.List<IArtikelKennzahlenBerechner>();
            
        }

        public override void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // With no calculators nothing is queried and only a warning is logged, using an empty
            // user id if serverParameter is null.
            if (_EsGibtKeinenArtikelKennzahlenberechner())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warn, "Es konnte kein ArtikelKennzahlenberechner im WerteBerechnerBkor erzeugt werden.",
                    serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
                return;
            }

            // Union drops duplicates, so an area needed by several calculators is requested once:
            // needs {A, B} and {B, C} give {A, B, C}.
            var auzuwertendeBereiche = new List<BkorWerte>();

            foreach (var berechner in _ArtikelKennzahlenBerechner)
            {
                auzuwertendeBereiche = auzuwertendeBereiche.Union(((IArtikelKennzahlenBerechnerBkor)berechner).ErmittleBenoetigteAuswertungen()).ToList();
            }
            
            IList<KennzahlenWerteBkor> werteBkor = _Auswertung.ErmittleDatenFuer(serverParameter, artikel, auzuwertendeBereiche);
            // The options are obtained once for this server parameter and passed unchanged to each
            // calculator.
            var optionen = _ErmittelBenoetigeteOptionen(serverParameter);
            foreach (var berechner in _ArtikelKennzahlenBerechner)
            {
                ((IArtikelKennzahlenBerechnerBkor)berechner).SetzeWerteIn(artikel, werteBkor, optionen);
            }



        }
        /// <summary>
        /// Field names outside the factory's Bkor table give null.
        /// </summary>
        protected override IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname)
        {
           return _BerechnerFabrik.Erzeuge<IArtikelKennzahlenBerechnerBkor>(feldname);
        }
    }
}
