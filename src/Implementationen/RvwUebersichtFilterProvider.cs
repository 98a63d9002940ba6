/*
 * Turns a RvwUebersichtFilterParameter into a list of Filterkriterium on rvwp columns, always
 * starting with a mandant criterion. Each following step appends a criterion only when its
 * parameter is set. A null, zero, empty or false setting adds nothing, so an all-default parameter
 * yields just the mandant filter. Top-level criteria use Filtertyp.Verknuepfung. The return-number
 * search and the not-done check are grouped criteria whose children use Filtertyp.Or. The
 * parameter and the list under construction live in fields that each call replaces.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class RvwUebersichtFilterProvider : IRvwUebersichtFilterProvider
    {
        /// <summary>
        /// Stored by _PruefeParameter and read by every filter step during one call.
        /// </summary>
        private RvwUebersichtFilterParameter _FilterParameter;
        /// <summary>
        /// Replaced by _ErzeugeFilterMandant on each call. Every later step appends to it.
        /// </summary>
        private List<Filterkriterium> _Filter;

        /// <summary>
        /// Only filterParameter is null-checked. The mandant step dereferences parameter directly.
        /// </summary>
        public IList<Filterkriterium> ErstelleFilterFuer(ServerParameter parameter, RvwUebersichtFilterParameter filterParameter)
        {
            _PruefeParameter(filterParameter);

            // Must run first, because it creates the list that every later step adds to.
            _ErzeugeFilterMandant(parameter);
            _ErzeugeRvwpFilter();
            _ErstelleBelegNrFilter();
            _ErstelleAgruFilter();
            _ErstelleDatumFilter();
            _ErstelleLieferantFilter();
            _ErstelleKundeFilter();
            _ErstelleStatusLieferantFilter();
            _ErstelleStatusKundeFilter();
            _ErstelleRetourenArtFilter();
            _ErstelleRetourenNrFilter();
            _ErstelleErledigteAnzeigenFilter();
            _ErstelleVeroeffentlicherFilter();
            
            return _Filter;
        }

        private void _ErzeugeFilterMandant(ServerParameter parameter)
        {
            // Restricts every result to parameter.Mandant on rvwp_mandant.
            _Filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_mandant", parameter.Mandant);
        }

        private void _ErzeugeRvwpFilter()
        {
            // A null or empty KeyRvwp collection means no key restriction.
            if (_FilterParameter.KeyRvwp == null || !_FilterParameter.KeyRvwp.Any())
            {
                return;
            }

            // All keys go in one comma-joined SelectIn value, so keys 3, 7 and 9 become "3,7,9".
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.SelectIn, "rvwp_key_rvwp", string.Join(",", _FilterParameter.KeyRvwp)));
        }

        private void _ErstelleBelegNrFilter()
        {
        }

        private void _ErstelleAgruFilter()
        {
            // Zero means no product group filter. The same convention applies to the supplier and
            // customer keys below.
            if (_FilterParameter.KeyAgru == 0)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_key_agru", _FilterParameter.KeyAgru));
        }

        private void _ErstelleDatumFilter()
        {
            // Von and Bis work independently, so either one alone gives an open-ended range.
            if (!_FilterParameter.Von.HasValue && !_FilterParameter.Bis.HasValue)
            {
                return;
            }

            if (_FilterParameter.Von.HasValue)
            {
                // The time part of Von is dropped, so matching starts at midnight of that day.
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.GroesserGleich, "rvwp_anlagedatum", _FilterParameter.Von.Value.Date));
            }

            if (_FilterParameter.Bis.HasValue)
            {
                // Makes Bis include its whole day. Any time on day d becomes "less than midnight
                // starting day d+1", so records created late on day d still match.
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.KleinerAls, "rvwp_anlagedatum", _FilterParameter.Bis.Value.Date.AddDays(1)));
            }
        }

        private void _ErstelleLieferantFilter()
        {
            if (_FilterParameter.KeyLief == 0)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_key_lief", _FilterParameter.KeyLief));
        }

        private void _ErstelleKundeFilter()
        {
            if (_FilterParameter.KeyKund == 0)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_key_kund", _FilterParameter.KeyKund));
        }

        private void _ErstelleStatusLieferantFilter()
        {
            // The status filters use nullable keys, so a status value of zero is still a real
            // filter. Only null skips it.
            if (!_FilterParameter.KeyStatusLieferant.HasValue)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_status_lieferant", _FilterParameter.KeyStatusLieferant));
        }

        private void _ErstelleStatusKundeFilter()
        {
            if (!_FilterParameter.KeyStatusKunde.HasValue)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_status_kunde", _FilterParameter.KeyStatusKunde));
        }

        private void _ErstelleRetourenArtFilter()
        {
            if (!_FilterParameter.KeyRetourenArt.HasValue)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwp_retourenart", _FilterParameter.KeyRetourenArt));
        }

        private void _ErstelleRetourenNrFilter()
        {
            if (string.IsNullOrEmpty(_FilterParameter.Retourennr))
            {
                return;
            }

            // The same prepared number is matched with Like against three columns: the return
            // number, the cleaned register return number and the cleaned receipt number.
            var nrOhnePunkte = _FilterParameter.Retourennr.Remove(".");

            // The children are Or inside one Verknuepfung group, so a match in any of the three
            // columns is enough.
            var oderVerknuepfung = new Filterkriterium
                                           {
                                               Filtertyp = Filtertyp.Verknuepfung,
                                               FilterListe = new List<Filterkriterium>
                                                               {
                                                                   Filterkriterium.FilterkriteriumFuer(Filtertyp.Or, Operator.Like, "rvwp_retourennummer", nrOhnePunkte.ErsetzeSuchplatzhalter()),
                                                                   Filterkriterium.FilterkriteriumFuer(Filtertyp.Or, Operator.Like, "rvwp_retourennummer_kasse_bereinigt", nrOhnePunkte.ErsetzeSuchplatzhalter()),
                                                                   Filterkriterium.FilterkriteriumFuer(Filtertyp.Or, Operator.Like, "rvwp_bonnr_bereinigt", nrOhnePunkte.ErsetzeSuchplatzhalter())
                                                               }
                                           };

            _Filter.Add(oderVerknuepfung);
        }

        private void _ErstelleErledigteAnzeigenFilter()
        {
            // With ErledigteAnzeigen set, rows are not restricted by done state.
            if (_FilterParameter.ErledigteAnzeigen)
            {
                return;
            }

            // Keeps a row when either its customer status or its supplier status is below
            // Erledigt. A row drops out only when both have reached Erledigt.
            var nichtErledigtFilter = new Filterkriterium
                                              {
                                                  Filtertyp = Filtertyp.Verknuepfung, 
                                                  FilterListe = new List<Filterkriterium>
                                                                  {
                                                                      Filterkriterium.FilterkriteriumFuer(Filtertyp.Or, Operator.KleinerAls, "rvwp_status_kunde", StatusKundeEnum.Erledigt),
                                                                      Filterkriterium.FilterkriteriumFuer(Filtertyp.Or, Operator.KleinerAls, "rvwp_status_lieferant", StatusLieferantEnum.Erledigt)
                                                                  }
                                              };

            _Filter.Add(nichtErledigtFilter);
        }

        private void _ErstelleVeroeffentlicherFilter()
        {
            // A null or non-positive BenuUserId means no editor filter. Unlike the other filters,
            // this one targets the rvwb_editor column.
            if (!_FilterParameter.BenuUserId.HasValue || _FilterParameter.BenuUserId <= 0)
            {
                return;
            }

            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Verknuepfung, Operator.Gleich, "rvwb_editor", _FilterParameter.BenuUserId));
        }

        /// <summary>
        /// Throws ArgumentNullException for a null filterParameter before any list is built.
        /// </summary>
        private void _PruefeParameter(RvwUebersichtFilterParameter filterParameter)
        {
            if (filterParameter == null)
            {
                throw new System.ArgumentNullException("filterParameter");
            }

            _FilterParameter = filterParameter;
        }
    }
}
