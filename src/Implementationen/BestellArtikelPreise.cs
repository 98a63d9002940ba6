/*
 * Computes display prices and totals for an order article from its assortment rows, which must
 * already carry their group numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BestellArtikelPreise : IBestellArtikelPreise
    {
        /// <summary>
        /// Walks the rows in position-reference order. The net and gross display prices are set
        /// only where the price differs from the previous row's or a new group starts, so a price
        /// appears only where it changes. For example, net prices 10, 10, 12 in one group set a
        /// display price on the first and third rows. The ordering is done on a new list, but the
        /// display fields are written to the shared row objects.
        /// </summary>
        public void ErmittlePreisspruenge(BestellArtikel artikel)
        {
            decimal vorherigerEkNetto = 0;
            decimal vorherigerEkBrutto = 0;
            int vorherigeGruppe = -1;
            int vorherigeGruppeBrutto = -1;

            var sortimente = new List<BestellSortimente>(artikel.Sortimente.OrderBy(y => y.Grps.grps_pos_ref));

            foreach (BestellSortimente sortiment in sortimente)
            {
                if ((vorherigerEkNetto != sortiment.EkNetto) || (vorherigeGruppe != sortiment.Gruppe))
                {
                    vorherigerEkNetto = sortiment.EkNetto;
                    sortiment.EkNettoAnzeige = sortiment.EkNetto;
                    vorherigeGruppe = sortiment.Gruppe;
                }

                if ((vorherigerEkBrutto != sortiment.EkBrutto) || (vorherigeGruppeBrutto != sortiment.Gruppe))
                {
                    vorherigerEkBrutto = sortiment.EkBrutto;
                    sortiment.EkBruttoAnzeige = sortiment.EkBrutto;
                    vorherigeGruppeBrutto = sortiment.Gruppe;
                }
            }
        }

        /// <summary>
        /// Rabatt is the percentage by which gross exceeds net, rounded to two places. For example,
        /// gross 200 and net 150 give 25.00. When the gross total is zero, Rabatt is left as it
        /// was.
        /// </summary>
        public void BildeSummen(BestellArtikel artikel)
        {
            artikel.Menge = artikel.Sortimente.Sum(y => y.Menge);
            artikel.SummeEkNetto = artikel.Sortimente.Sum(y => y.EkNetto);
            artikel.SummeEkBrutto = artikel.Sortimente.Sum(y => y.EkBrutto);

            if (artikel.SummeEkBrutto != 0)
            {
                artikel.Rabatt = Math.Round(((artikel.SummeEkBrutto - artikel.SummeEkNetto) * 100) / artikel.SummeEkBrutto, 2);
            }
        }
    }
}
