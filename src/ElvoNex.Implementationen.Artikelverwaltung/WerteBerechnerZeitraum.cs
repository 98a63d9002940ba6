/*
 * Value calculator for period figures. Per-field calculators come from the factory as
 * IArtikelKennzahlenBerechnerZeitraum, and SetzeWerteIn lets each of them set its own values from
 * the server parameters and the article. If no calculator was added, it logs a warning and
 * returns.
 */
using System.Collections.Generic;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class WerteBerechnerZeitraum : WerteBerechnerBasis
    {
        public WerteBerechnerZeitraum()
            : this(new KennzahlenBerechnerFabrik(), new OptiImplementation())
        {
        }

        public WerteBerechnerZeitraum(IFabrik berechnerFabrik, IOptiService optiService)
            : base(optiService)
        {
            _BerechnerFabrik = berechnerFabrik;
            _ArtikelKennzahlenBerechner = new List<IArtikelKennzahlenBerechner>();
        }

        public override void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            if (_EsGibtKeinenArtikelKennzahlenberechner())
            {
                // Falls back to an empty user id when serverParameter is null.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning,
                   "Es konnte kein ArtikelKennzahlenberechner im WerteBerechnerZeitraum erzeugt werden.",
                   serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
                return;
            }

            // Calculators run in the order their fields were added. The cast matches because
            // entries come only from _ErstelleArtikelKennzahlenBerechner.
            foreach (IArtikelKennzahlenBerechner artikelKennzahlenBerechner in _ArtikelKennzahlenBerechner)
            {
                ((IArtikelKennzahlenBerechnerZeitraum)artikelKennzahlenBerechner).SetzeWerteIn(
                    serverParameter, artikel);
            }
        }

        /// <summary>
        /// A null from the factory makes the base report the field as not supported.
        /// </summary>
        protected override IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname)
        {
            return _BerechnerFabrik.Erzeuge<IArtikelKennzahlenBerechnerZeitraum>(feldname);
        }
    }
}
