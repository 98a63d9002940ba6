/*
 * Value calculator for promotion figures. Per-field calculators are created through the factory as
 * IArtikelKennzahlenBerechnerPromotion, and SetzeWerteIn hands each of them the server parameters
 * and the article so it can set its own values. If no calculator was added, it only writes a
 * warning to the log.
 */
using System.Collections.Generic;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class WerteBerechnerPromotion : WerteBerechnerBasis
    {
        public WerteBerechnerPromotion()
            : this(new KennzahlenBerechnerFabrik(), new OptiImplementation())
        {
        }

        public WerteBerechnerPromotion(IFabrik berechnerFabrik, IOptiService optiService)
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
                   "Es konnte kein ArtikelKennzahlenberechner im WerteBerechnerPromotion erzeugt werden.",
                   serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
                return;
            }

            // Entries are only added through _ErstelleArtikelKennzahlenBerechner, which asks the
            // factory for this interface, so the cast matches.
            foreach (IArtikelKennzahlenBerechner artikelKennzahlenBerechner in _ArtikelKennzahlenBerechner)
            {
                ((IArtikelKennzahlenBerechnerPromotion)artikelKennzahlenBerechner).SetzeWerteIn(serverParameter,
                    artikel);
            }
        }

        /// <summary>
        /// A null result makes the base report the field as not supported.
        /// </summary>
        protected override IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname)
        {
            return _BerechnerFabrik.Erzeuge<IArtikelKennzahlenBerechnerPromotion>(feldname);
        }
    }
}
