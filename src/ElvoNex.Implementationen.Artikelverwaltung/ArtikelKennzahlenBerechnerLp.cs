/*
 * Copies the date of the article's last promotion from the promotion service into the article
 * figures. SetzeWerteIn checks its inputs, fetches values using the article's agru_key_agru, and
 * writes LetztePromotion from the first returned entry. There is no reset step, so on invalid
 * input, an empty result or a null first entry the previous figure stays unchanged.
 */
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
     public class ArtikelKennzahlenBerechnerLp : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerPromotion
    {
        private readonly IKennzahlenWertePromotionService _KennzahlenWertePromotionService;


        public ArtikelKennzahlenBerechnerLp()
            : this(new KennzahlenWertePromotionImplementation())
        {
        }

        public ArtikelKennzahlenBerechnerLp(IKennzahlenWertePromotionService kennzahlenWertePromotionService)
        {
            _KennzahlenWertePromotionService = kennzahlenWertePromotionService;
        }

        public void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // Runs before the cast below, so a null Grunddaten or Kennzahlen returns early instead
            // of throwing. A non-Artikel argument still throws InvalidCastException inside the
            // check.
            if (_SindDieParameterNichtOk(serverParameter, artikel)) return; 

            var kennzahlenWertePromotion = _KennzahlenWertePromotionService.HoleKennzahlenPromotion(serverParameter, ((Artikel)artikel).Grunddaten.agru_key_agru);
            if (kennzahlenWertePromotion == null || !kennzahlenWertePromotion.Any())
            {
                return;
            }

            // Only the first entry is used; the null check covers a null element at the head of
            // the result.
            var kennzahlenWert = kennzahlenWertePromotion.FirstOrDefault();
            if (kennzahlenWert == null) return;


            artikel.Kennzahlen.Kennzahlen_LetztePromotion = kennzahlenWert.LetztePromotion;
       
        }


        private bool _SindDieParameterNichtOk(ServerParameter serverParameter, Artikeldaten artikel)
        {
            return serverParameter == null || artikel == null || ((Artikel)artikel).Grunddaten == null ||
                   artikel.Kennzahlen == null;
        }


        /// <summary>
        /// Returns false for any field name; the promotion date is only written through
        /// SetzeWerteIn.
        /// </summary>
        public override bool ExistiertBerechnungFuer(string feldname)
        {
            return false;
        }
    }
}
