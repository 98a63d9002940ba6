/*
 * Adds the missing entries to an article's order assortment list so that every Fili key in the
 * list has an entry for every size position reference. This only happens when the letter is
 * grouped by position. Each gap gets a new entry marked Neu. The entry takes its order keys from
 * the article and its size fields from the existing Grps, and its quantities are left at their
 * defaults. For example, fili 1 has positions 1 and 2 and fili 2 has only position 1, so one entry
 * is added for fili 2 at position 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BestellArtikelGroessenAuffueller : IBestellArtikelGroessenAuffueller
    {
        public void SortimenteAuffuellen(BestellArtikel artikel, List<BestellSortimente> liste, BestellParameter parameter)
        {
            // Null arguments throw before the grouping mode is checked, even in modes that would
            // otherwise do nothing.
            _PruefeParameter(liste, artikel, parameter);

            // In every other grouping mode the list is left untouched.
            if (parameter.Gruppierung != BestellBriefGruppierung.Position)
            {
                return;
            }

            List<int> liefernummern = liste.Select(y => y.KeyFili).Distinct().ToList();
            // This query is deferred and reads liste while the loops run. New entries are
            // therefore collected separately and appended only afterwards, because adding to liste
            // during the enumeration would throw.
            IEnumerable<Grps> verkliste = liste.Select(y => y.Grps).Distinct();

            var neueSortimente = new List<BestellSortimente>();

            foreach (Grps grps in verkliste)
            {
                byte posref = grps.grps_pos_ref;

                foreach (int fili in liefernummern)
                {
                    // A gap is a fili and position reference pair that has no entry in the
                    // original list.
                    var bestellSortiment = liste.FirstOrDefault(y => y.KeyFili == fili && y.Grps.grps_pos_ref == posref);

                    if (bestellSortiment != null)
                        continue;

                    BestellSortimente bestellSortiment1 = new BestellSortimente();
                    bestellSortiment1.KeyFili = fili;
                    bestellSortiment1.Bpag = new Bpag
                    {
                        bpag_bestnr = artikel.BestellNr,
                        bpag_lfd_nr = artikel.LfdNr,
                        bpag_key_agru = artikel.KeyAgru,
                        bpag_key_aaus = artikel.KeyAaus,
                        bpag_pos_ref = posref
                    };
                    bestellSortiment1.Bpar = new Bpar
                    {
                        bpar_bestnr = artikel.BestellNr,
                        bpar_lfd_nr = artikel.LfdNr,
                        bpar_key_agru = artikel.KeyAgru,
                        bpar_key_aaus = artikel.KeyAaus
                    };
                    bestellSortiment1.Grps = new Grps
                    {
                        grps_pos_ref = grps.grps_pos_ref,
                        grps_druck = grps.grps_druck,
                        grps_groesse = grps.grps_groesse,
                        grps_gg = grps.grps_gg
                    };
                    // Filled entries carry fili_fili -1. The summary-row check in
                    // BestellArtikelImplementation counts this as its own distinct value.
                    bestellSortiment1.Fili = new Fili
                    {
                        fili_fili = -1,
                        fili_key_fili = fili
                    };
                    bestellSortiment1.Status = ElementStatus.Neu;
                    bestellSortiment = bestellSortiment1;
                    neueSortimente.Add(bestellSortiment);
                }
            }

            if (neueSortimente.Any())
            {
                liste.AddRange(neueSortimente);
            }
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
