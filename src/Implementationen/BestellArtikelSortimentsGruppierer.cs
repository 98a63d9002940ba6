/*
 * Sorts an article's assortment rows by position reference and splits them into groups of 13
 * consecutive distinct positions. The sorted list is then stored on the article.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BestellArtikelSortimentsGruppierer : IBestellArtikelSortimentsGruppierer
    {
        public BestellArtikel SortiereListeNachPosRefUndErmittleGruppenNr(List<BestellSortimente> liste,
            BestellArtikel artikel, BestellParameter parameter)
        {
            _PruefeParameter(liste, artikel, parameter);

            // This creates a new list, so the caller's list keeps its original order.
            liste = new List<BestellSortimente>(liste.OrderBy(y => y.Grps.grps_pos_ref));

            // The counter rises once per new position reference, and Gruppe is the counter divided
            // by 13. Because the counter starts at 0 in Position mode, the first group holds only
            // 12 positions there; in other modes it starts at -1 and holds 13. For example, with
            // 14 positions, Position mode puts positions 13 and 14 in group 1, while other modes
            // put only the 14th there.
            int gruppeNr = parameter.Gruppierung == BestellBriefGruppierung.Position ? 0 : -1;
            // Starting at 0 means a first row with position reference 0 does not raise the
            // counter.
            int vorherigePosRef = 0;

            foreach (BestellSortimente bestellSortimente in liste)
            {
                if (vorherigePosRef != bestellSortimente.Grps.grps_pos_ref)
                {
                    ++gruppeNr;
                    vorherigePosRef = bestellSortimente.Grps.grps_pos_ref;
                }
                bestellSortimente.Gruppe = gruppeNr/13;
            }

            artikel.Sortimente = liste;

            return artikel;
        }

        private static void _PruefeParameter(List<BestellSortimente> liste, BestellArtikel artikel,
            BestellParameter parameter)
        {
            if (liste == null)
            {
                throw new ArgumentNullException("liste");
            }

            if (artikel == null)
            {
                throw new ArgumentNullException("artikel");
            }

            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
        }
    }
}
