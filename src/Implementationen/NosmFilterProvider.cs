/*
 * Builds the list of filter criteria for the NOS article query from a filter parameter object. It
 * always starts with an equality filter on the client. It then appends one criterion for each
 * optional setting that is present: a key other than zero, a text that is not null, or a flag that
 * is true. The steps share the parameter and list through instance fields, and each call replaces
 * them. The client step must therefore run first, and one instance should not serve overlapping
 * calls.
 */
using System;
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class NosmFilterProvider : INosmFilterProvider
    {
        private NosmFilterParameter _FilterParameter;
        private List<Filterkriterium> _Filter;

        public IList<Filterkriterium> ErstelleFilterFuer(ServerParameter parameter, NosmFilterParameter filterParameter)
        {
            // Only the filter parameter is checked. A null server parameter fails when its client
            // is read.
            _PruefeParameter(filterParameter);

            _ErzeugeFilterMandant(parameter);
            _ErstelleHerstellerFilter();
            _ErstelleHandelmarkeFilter();
            _ErstelleSaisonFilter();
            _ErstelleWarengruppeFilter();
            _ErstelleFilialeFilter();
            _ErstelleKeineHerstellerAusAutNosFilter();
            _ErstelleKeineNosAktivenArtikelFilter();
            return _Filter;
        }

        private void _PruefeParameter(NosmFilterParameter filterParameter)
        {
            if (filterParameter == null)
            {
                throw new ArgumentNullException("filterParameter");
            }
            _FilterParameter = filterParameter;
        }

        private void _ErzeugeFilterMandant(ServerParameter parameter)
        {
            // Creates a new list on every call, so a list returned earlier is not changed by later
            // calls.
            _Filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Equal, Operator.Gleich, "abes_mandant", parameter.Mandant);
        }

        private void _ErstelleHerstellerFilter()
        {
            // Zero means no manufacturer restriction.
            if (_FilterParameter.KeyLief == 0)
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "h.lief_key_lief", _FilterParameter.KeyLief));
        }

        private void _ErstelleHandelmarkeFilter()
        {
            // Only null skips this filter; an empty trademark string still adds an equality
            // criterion.
            if (_FilterParameter.Handelmarke == null)
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "trmk_trademark", _FilterParameter.Handelmarke));
        }

        private void _ErstelleSaisonFilter()
        {
            if (_FilterParameter.KeySaison == 0)
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "sais_key_saison", _FilterParameter.KeySaison));
        }

        private void _ErstelleWarengruppeFilter()
        {
            if (_FilterParameter.Warengruppe == null)
            {
                return;
            }
            // The product group uses Like with the text prepared for searching, instead of an
            // exact match.
            _Filter.Add(Filterkriterium.FilterkriteriumFuer<Wgru>(Filtertyp.Equal, Operator.Like, w => w.wgru_warengrp, _FilterParameter.Warengruppe.PasseAnFuerInSuche()));
        }

        private void _ErstelleFilialeFilter()
        {
            // Zero means all branches.
            if (_FilterParameter.KeyFili == 0)
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "abes_key_fili", _FilterParameter.KeyFili));
        }

        private void _ErstelleKeineHerstellerAusAutNosFilter()
        {
            if (!_FilterParameter.KeineHerstellerAusAutNos)
            {
                return;
            }
            // When the flag is true, this adds nose_aktiv not equal to true, excluding rows marked
            // active there.
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Ungleich, "nose_aktiv", _FilterParameter.KeineHerstellerAusAutNos));
        }

        private void _ErstelleKeineNosAktivenArtikelFilter()
        {
            if (!_FilterParameter.KeineNosAktivenArtikel)
            {
                return;
            }
            // This works like the previous flag, but on the article's NOS active column.
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Ungleich, "aaus_nos_aktiv", _FilterParameter.KeineNosAktivenArtikel));
        }
    }
}
