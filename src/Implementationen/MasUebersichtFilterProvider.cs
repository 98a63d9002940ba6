/*
 * Turns the parameters of the MAS search into a list of Filterkriterium objects over columns of
 * agru, aaus and bkop, plus two SQL subqueries over abes. ErstelleFilterFuer first validates the
 * filter parameters and stores them in a field. It then creates a new list holding the Mandant
 * condition, and each following helper appends its condition only when its parameter is set. The
 * parameters and the list live in instance fields, so the helpers depend on this call order. Two
 * overlapping calls on one instance would share those fields.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{    
    /// <summary>
    /// Das MasUebersichtFilterProvider Objekt.
    /// Stellt Filter für die Anwendung MAS-Suche zur Verfügung.
    /// </summary>
    public class MasUebersichtFilterProvider : IMasUebersichtFilterProvider
    {
        /// <summary>
        /// Subquery for the SelectIn condition in _ErstelleDispoOderBestandFilter. It yields the
        /// agru keys that have at least one abes row for the same Mandant with positive
        /// abes_m_bestand or abes_m_dispo. It refers to the outer agru_mandant and agru_key_agru
        /// columns, so it only resolves inside a query over agru.
        /// </summary>
        private const string _DispoOderBestandSql = "SELECT DISTINCT abes_key_agru from dbo.abes WITH (NOLOCK) WHERE abes_mandant = agru_mandant AND abes_key_agru = agru_key_agru AND (abes_m_bestand > 0 OR abes_m_dispo > 0)";
        /// <summary>
        /// Template for _ErstelleBestandMin, where {0} becomes BestandMin: for 5 this gives HAVING
        /// sum(abes_m_bestand) &gt;= 5, summing only the rows whose stock is above 0.
        /// </summary>
        private const string _BestandMinSql = "SELECT abes_key_agru from dbo.abes WITH (NOLOCK) WHERE abes_mandant = agru_mandant AND abes_m_bestand > 0 GROUP BY abes_key_agru HAVING sum(abes_m_bestand) >= {0}";
        /// <summary>
        /// Set by _PruefeParameter at the start of every ErstelleFilterFuer call and read by all
        /// the helper methods.
        /// </summary>
        private MasMerkmalsbearbeitungFilterParameter _FilterParameter;
        /// <summary>
        /// Replaced by a new list in _ErzeugeFilterMandant on every call; the caller receives this
        /// very list.
        /// </summary>
        private List<Filterkriterium> _Filter;

        /// <summary>
        /// Erstellt eine Filterliste aus der MAS-Suche.
        /// </summary>
        /// <param name="parameter">Serverparameter.</param>
        /// <param name="filterParameter">Filterparameter aus der MAS-Suche.</param>
        /// <returns>Eine Filterliste aus der MAS-Suche.</returns>
        public IList<Filterkriterium> ErstelleFilterFuer(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter)
        {
            // Must run first, because every later helper reads _FilterParameter; a null argument
            // ends the call here before any list is built.
            _PruefeParameter(filterParameter);
            // Creates the list that all following helpers call Add on, so it must precede them.
            _ErzeugeFilterMandant(parameter);
            _ErstelleBelegNrFilter();
            _ErstelleBestellnummerFilter();
            _ErstelleArtikelFilter();
            _ErstelleKeyAuftragssaison();
            _ErstelleFarbeFilter();
            _ErstelleNosAktivFilter();
            _ErstelleNurArtikelMitBildFilter();
            _ErstelleDispoOderBestandFilter();
            _ErstelleBestandMin();
            // The returned list is the one held in _Filter. A later call replaces the field but
            // leaves the list already returned untouched.
            return _Filter;
        }

        /// <summary>
        /// Erzeugt den Filter für den Mandanten.
        /// </summary>
        /// <param name="parameter">Die Serverparameter.</param>
        private void _ErzeugeFilterMandant(ServerParameter parameter)
        {
            // FilterkriterienFuer returns a list rather than a single criterion, and that list
            // becomes _Filter, discarding the one from any earlier call.
            _Filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Filter, Operator.Gleich, "agru_mandant", parameter.Mandant);
        }

        /// <summary>
        /// Erstellt den "Belegnummer-" Filter.
        /// Der Filter wird in die Liste der Filter hinzugefügt.
        /// </summary>
        private void _ErstelleBelegNrFilter()
        {
            // Null, empty or whitespace-only input adds no condition.
            if (string.IsNullOrWhiteSpace(_FilterParameter.Belegnummer))
            {
                return;
            }

            // The outer criterion names no column itself, only a nested FilterListe. Its two
            // entries are marked SqlOder and compare the same search text with bkop_Auftragsnr and
            // with bkop_Auftrag_Lief.
            var belegNrFilter = new Filterkriterium
                                {
                                    FilterListe = new List<Filterkriterium>
                                                  {
                                                      new Filterkriterium
                                                      {
                                                          // ErsetzeSuchplatzhalter is applied to the raw input
                                                          // separately for each entry, before the Like
                                                          // comparison.
                                                          Filtertyp = Filtertyp.SqlOder,
                                                          Operator = Operator.Like,
                                                          Tabellenfeld = "bkop_Auftragsnr",
                                                          Wert = _FilterParameter.Belegnummer.ErsetzeSuchplatzhalter()
                                                      },
                                                      new Filterkriterium
                                                      {
                                                          Filtertyp = Filtertyp.SqlOder,
                                                          Operator = Operator.Like,
                                                          Tabellenfeld = "bkop_Auftrag_Lief",
                                                          Wert = _FilterParameter.Belegnummer.ErsetzeSuchplatzhalter()
                                                      }
                                                  }
                                };

            _Filter.Add(belegNrFilter);
        }

        /// <summary>
        /// Erstellt den "Bestellnummer-" Filter.
        /// Der Filter wird in die Liste der Filter hinzugefügt.
        /// </summary>
        private void _ErstelleBestellnummerFilter()
        {
            if (string.IsNullOrWhiteSpace(_FilterParameter.Bestellnummer))
            {
                return;
            }

            // Same nested SqlOder pattern as the Belegnummer filter, applied here to
            // aaus_lianr_bereinigt and aaus_OrderNr_bereinigt.
            var BestellNrFilter = new Filterkriterium
            {
                FilterListe = new List<Filterkriterium>
                                                  {
                                                      new Filterkriterium
                                                      {
                                                          Filtertyp = Filtertyp.SqlOder,
                                                          Operator = Operator.Like,
                                                          Tabellenfeld = "aaus_lianr_bereinigt",
                                                          Wert = _FilterParameter.Bestellnummer.ErsetzeSuchplatzhalter()
                                                      },
                                                      new Filterkriterium
                                                      {
                                                          Filtertyp = Filtertyp.SqlOder,
                                                          Operator = Operator.Like,
                                                          Tabellenfeld = "aaus_OrderNr_bereinigt",
                                                          Wert = _FilterParameter.Bestellnummer.ErsetzeSuchplatzhalter()
                                                      }
                                                  }
            };

            _Filter.Add(BestellNrFilter);
        }

        /// <summary>
        /// Unlike the other helpers, this one always appends at least one condition.
        /// </summary>
        private void _ErstelleArtikelFilter()
        {
            // Added without any check, so every result carries the agru_deldat IstNull condition
            // whatever the parameters.
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.IstNull, "agru_deldat", null));
            // The key parameters count as set only when greater than 0, so 0 or a negative value
            // adds no condition.
            if (_FilterParameter.KeyAgru > 0)
            {
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "agru_key_agru", _FilterParameter.KeyAgru));
            }
            if (_FilterParameter.KeyHersteller > 0)
            {
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "agru_key_lief", _FilterParameter.KeyHersteller));
            }
            if (_FilterParameter.KeySaison > 0)
            {
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "agru_key_saison", _FilterParameter.KeySaison));
            }
            if (!string.IsNullOrWhiteSpace(_FilterParameter.Warengruppe))
            {
                // Warengruppe is the only Like condition here, with its text passed through
                // PasseAnFuerInSuche; Modell and Handelmarke below are compared with Gleich
                // exactly as given.
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Like, "agru_warengrp", _FilterParameter.Warengruppe.PasseAnFuerInSuche()));
            }
            if (!string.IsNullOrWhiteSpace(_FilterParameter.Modell))
            {
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "agru_libez", _FilterParameter.Modell));
            }
            if (!string.IsNullOrWhiteSpace(_FilterParameter.Handelmarke))
            {                
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "agru_trademark", _FilterParameter.Handelmarke));
            }
            if (_FilterParameter.Von.HasValue)
            {
                // Only the date part of Von is used, so a Von of 15:00 still includes rows created
                // at midnight of that day.
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.GroesserGleich, "agru_anlagedatum", _FilterParameter.Von.Value.Date));
            }
            if (_FilterParameter.Bis.HasValue)
            {
                // The upper bound is exclusive and moved to the start of the following day, so for
                // a Bis at any time on day D the condition becomes agru_anlagedatum < D+1 00:00,
                // covering all of day D.
                _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.KleinerAls, "agru_anlagedatum", _FilterParameter.Bis.Value.Date.AddDays(1)));
            }
        }

        private void _ErstelleKeyAuftragssaison()
        {
            // Only exactly 0 skips this condition; unlike the key checks in
            // _ErstelleArtikelFilter, a negative value still adds the bkop_key_saison condition.
            if (_FilterParameter.KeyAuftragssaison == 0)
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "bkop_key_saison", _FilterParameter.KeyAuftragssaison));
        }

        private void _ErstelleFarbeFilter()
        {
            // Non-blank input is matched exactly with Gleich, not with Like.
            if (string.IsNullOrWhiteSpace(_FilterParameter.Farbe))
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "aaus_farbe", _FilterParameter.Farbe));
        }

        private void _ErstelleNosAktivFilter()
        {
            // Both null and false skip the condition, so it is added only for true, with the
            // nullable value itself as the comparison value.
            if (!_FilterParameter.NosAktiv.HasValue || !_FilterParameter.NosAktiv.Value)
            {
                return;
            }
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Gleich, "aaus_nos_aktiv", _FilterParameter.NosAktiv));
        }

        private void _ErstelleNurArtikelMitBildFilter()
        {
            if (!_FilterParameter.NurArtikelMitBild)
            {
                return;
            }
            // Groups two conditions on aaus_bild_name in a nested FilterListe: Ungleich the empty
            // string and IstNichtNull.
            var ohneLeerzeichenBildNameFilter = new Filterkriterium
                                                {
                                                    Filtertyp = Filtertyp.Filter,
                                                    FilterListe = new List<Filterkriterium>
                                                                  {
                                                                      Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.Ungleich, "aaus_bild_name", string.Empty),
                                                                      Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.IstNichtNull, "aaus_bild_name", string.Empty)
                                                                  }
                                                };
            _Filter.Add(ohneLeerzeichenBildNameFilter);
        }

        private void _ErstelleDispoOderBestandFilter()
        {
            if (!_FilterParameter.NurArtikelMitBestandOderDispo)
            {
                return;
            }
            // The constant subquery text is the value of a SelectIn condition on agru_key_agru.
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.SelectIn, "agru_key_agru", _DispoOderBestandSql));
        }

        private void _ErstelleBestandMin()
        {
            // 0 means no minimum; any other value, negative ones included, is formatted into the
            // subquery.
            if (_FilterParameter.BestandMin == 0)
            {
                return;
            }
            
            // The formatted SQL text becomes the value of the SelectIn condition on agru_key_agru.
            _Filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Filter, Operator.SelectIn, "agru_key_agru", String.Format(_BestandMinSql, _FilterParameter.BestandMin)));            
        }

        private void _PruefeParameter(MasMerkmalsbearbeitungFilterParameter filterParameter)
        {
            if (filterParameter == null)
            {
                // Thrown before _FilterParameter is assigned, so the field keeps its value from
                // any earlier call.
                throw new ArgumentNullException("filterParameter");
            }
            _FilterParameter = filterParameter;
        }
    }
}
