/*
 * Value calculator for Rvwp figures. SetzeWerteIn loads the article's Rvwp values once through
 * IKennzahlenAuswertungRvwp and passes that same record to every per-field calculator created by
 * the factory as IArtikelKennzahlenBerechnerRvwp. If no calculator was added, it only logs a
 * warning, so no data is loaded.
 */
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class WerteBerechnerRvwp : WerteBerechnerBasis
    {
        private readonly IKennzahlenAuswertungRvwp _Auswertung;

        public WerteBerechnerRvwp()
            : this(new KennzahlenBerechnerFabrik(), new KennzahlenAuswertungRvwp(), new OptiImplementation())
        {
        }

        public WerteBerechnerRvwp(IFabrik berechnerFabrik, IKennzahlenAuswertungRvwp auswertung, IOptiService optiService)
            : base(optiService)
        {
            _BerechnerFabrik = berechnerFabrik;
            _Auswertung = auswertung;
            _ArtikelKennzahlenBerechner = new List<IArtikelKennzahlenBerechner>();
        }

        public override void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            if (_EsGibtKeinenArtikelKennzahlenberechner())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning,
                   "Es konnte kein ArtikelKennzahlenberechner im WerteBerechnerRvwp erzeugt werden.",
                   serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
                return;
            }

            // One query per article serves all calculators. With KennzahlenAuswertungRvwp, a null
            // serverParameter or article throws ArgumentNullException before any calculator runs.
            KennzahlenWerteRvwp wert = _Auswertung.ErmittleDaten(serverParameter, artikel);

            // Every calculator receives the same record, and the cast matches because entries come
            // only from _ErstelleArtikelKennzahlenBerechner.
            foreach (IArtikelKennzahlenBerechner artikelKennzahlenBerechner in _ArtikelKennzahlenBerechner)
            {
                ((IArtikelKennzahlenBerechnerRvwp)artikelKennzahlenBerechner).SetzeWerteIn(artikel, wert);
            }
        }

        /// <summary>
        /// A null from the factory makes the base report the field as not supported.
        /// </summary>
        protected override IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname)
        {
            return _BerechnerFabrik.Erzeuge<IArtikelKennzahlenBerechnerRvwp>(feldname);
        }
    }
}
