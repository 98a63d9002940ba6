/*
 * Turns an InvFilterParameter into a list of Filterkriterium objects over invoice, receipt and
 * article fields. The abstract base has helpers that each build one criterion with a fixed
 * operator and an Und or Or type, and it stores the checked parameter in a field. The derived
 * provider resets its list, then runs one step per search field. Each step adds criteria only when
 * its parameter value is set. The steps share these fields, so the check and the reset must come
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public abstract class InvFilterProviderBasis : IInvFilterProviderBasis {
		protected InvFilterParameter _FilterParameter;
		protected List<Filterkriterium> _Filter;

		public abstract IList<Filterkriterium> ErstelleFilterFuer(InvFilterParameter filterParameter);

		/// <summary>
		/// Same as the Like helper but typed Or, for use as children of a nested group.
		/// </summary>
		protected Filterkriterium _ErstelleOrLikeFilter(string feld, object wert) {
			Filterkriterium filter = _ErstelleLikeFilter(feld, wert);
			filter.Filtertyp = Filtertyp.Or;
			return filter;
		}

		protected Filterkriterium _ErstelleOrFilter(string feld, object wert) {
			return new Filterkriterium() {
				Tabellenfeld = feld,
				Operator = Operator.Gleich,
				Wert = wert,
				Filtertyp = Filtertyp.Or
			};
		}

		protected Filterkriterium _ErstelleGleichFilter(string feld, object wert) {
			return new Filterkriterium() {
				Tabellenfeld = feld,
				Operator = Operator.Gleich,
				Wert = wert,
				Filtertyp = Filtertyp.Und
			};
		}

		/// <summary>
		/// Uses GroesserGleich, so the bound itself is included; used for the start of a date
		/// range.
		/// </summary>
		protected Filterkriterium _ErstelleGtFilter(string feld, object wert) {
			return new Filterkriterium() {
				Tabellenfeld = feld,
				Operator = Operator.GroesserGleich,
				Wert = wert,
				Filtertyp = Filtertyp.Und
			};
		}

		/// <summary>
		/// Uses KleinerGleich, inclusive; _ErstelleLeFilter below is the strict KleinerAls variant.
		/// </summary>
		protected Filterkriterium _ErstelleLtFilter(string feld, object wert) {
			return new Filterkriterium() {
				Tabellenfeld = feld,
				Operator = Operator.KleinerGleich,
				Wert = wert,
				Filtertyp = Filtertyp.Und
			};
		}

		protected Filterkriterium _ErstelleLeFilter(string feld, object wert) {
			return new Filterkriterium() {
				Tabellenfeld = feld,
				Operator = Operator.KleinerAls,
				Wert = wert,
				Filtertyp = Filtertyp.Und
			};
		}

		/// <summary>
		/// The value goes through ToString, so a null wert throws NullReferenceException; callers
		/// pass only values already checked as non-blank.
		/// </summary>
		protected Filterkriterium _ErstelleLikeFilter(string feld, object wert) {
			return new Filterkriterium() {
				Tabellenfeld = feld,
				Operator = Operator.Like,
				Wert = wert.ToString().PasseAnFuerInSuche(),
				Filtertyp = Filtertyp.Und
			};
		}

		/// <summary>
		/// Throws ArgumentNullException on null; otherwise it keeps the parameter for the step
		/// methods.
		/// </summary>
		protected void _PruefeParameter(InvFilterParameter filterParameter) {
			if (filterParameter == null) {
				throw new ArgumentNullException("filterParameter");
			}
			_FilterParameter = filterParameter;
		}
	}

    public class InvAuswahlFilterProvider : InvFilterProviderBasis, IInvAuswahlFilterProvider {
		/// <summary>
		/// Each call replaces _Filter with a new list and returns it, with criteria in the order of
		/// the steps below.
		/// </summary>
		public override IList<Filterkriterium> ErstelleFilterFuer(InvFilterParameter filterParameter) {
			_PruefeParameter(filterParameter);
			_Filter = new List<Filterkriterium>();

			_ErstelleLiefFilter();
			_ErstelleAgruFilter();
			_ErstelleSaisFilter();
			_ErstelleModelFilter();
			_ErstelleInclErledigteFilter();
			_ErstelleBestellnummerFilter();
			_ErstelleBelegnummerFilter();
			_ErstelleVonBisFilter();

			return _Filter;
		}

		private void _ErstelleModelFilter() {
			if (string.IsNullOrWhiteSpace(_FilterParameter.Modell)) {
				return;
			}

			_Filter.Add(_ErstelleLikeFilter("agru_libez", _FilterParameter.Modell));
		}

		private void _ErstelleInclErledigteFilter() {
			// When completed entries are excluded, two Und criteria require ivok_status strictly
			// below 9 and ivok_erledigt false.
			if (!_FilterParameter.InclErledigte) {
				_Filter.Add(_ErstelleLeFilter("ivok_status", 9));
				_Filter.Add(_ErstelleGleichFilter("ivok_erledigt", false));
			}
		}

		private void _ErstelleBestellnummerFilter() {
			if (string.IsNullOrWhiteSpace(_FilterParameter.Bestellnummer)) {
				return;
			}

			// The entered order number becomes three Or-typed Like criteria on different
			// order-number fields, nested in one parent criterion instead of being added to
			// _Filter directly.
			var bestellnr = new Filterkriterium() {
				FilterListe = new List<Filterkriterium> {
					_ErstelleOrLikeFilter("ivop_bestellnummer", _FilterParameter.Bestellnummer),
					_ErstelleOrLikeFilter("aaus_OrderNr_bereinigt", _FilterParameter.Bestellnummer),
					_ErstelleOrLikeFilter("aaus_lianr_bereinigt", _FilterParameter.Bestellnummer)
				}
			};
			_Filter.Add(bestellnr);
		}

		/// <summary>
		/// With only Von or only Bis set, each date group holds one criterion; with both, it holds
		/// a lower and an upper bound.
		/// </summary>
		private void _ErstelleVonBisFilter() {
			if (!_FilterParameter.Von.HasValue && !_FilterParameter.Bis.HasValue) {
				return;
			}

			var redatFilterliste = new List<Filterkriterium>();
			var wedatFilterliste = new List<Filterkriterium>();

			_VonFilterErstellen(redatFilterliste, wedatFilterliste);
			_BisFiltererstellen(redatFilterliste, wedatFilterliste);

			var vonBisFilter = new Filterkriterium();
			vonBisFilter.FilterListe = new List<Filterkriterium>();

			// The invoice-date group and the receipt-date group are each added as an Or-typed
			// child of one parent criterion.
			if (redatFilterliste.Any()) {
				vonBisFilter.FilterListe.Add(new Filterkriterium { FilterListe = redatFilterliste, Filtertyp = Filtertyp.Or });
			}

			if (wedatFilterliste.Any()) {
				vonBisFilter.FilterListe.Add(new Filterkriterium { FilterListe = wedatFilterliste, Filtertyp = Filtertyp.Or });
			}

			_Filter.Add(vonBisFilter);
		}

		private void _ErstelleBelegnummerFilter() {
			if (string.IsNullOrWhiteSpace(_FilterParameter.Belegnummer)) {
				return;
			}

			// As with the order number, the document number is searched in five delivery-note,
			// invoice and order fields as Or-typed children of one criterion.
			var belegnr = new Filterkriterium() {
				FilterListe = new List<Filterkriterium> {
					_ErstelleOrLikeFilter("wkop_lieferschein_lief", _FilterParameter.Belegnummer),
					_ErstelleOrLikeFilter("ivop_lieferschein_nr", _FilterParameter.Belegnummer),
					_ErstelleOrLikeFilter("ivok_rechnungsnr_lief", _FilterParameter.Belegnummer),
					_ErstelleOrLikeFilter("ivok_rechnungsnr", _FilterParameter.Belegnummer),
					_ErstelleOrLikeFilter("ivop_auftragsnummer", _FilterParameter.Belegnummer)
					}
			};
			_Filter.Add(belegnr);
		}

		private void _ErstelleSaisFilter() {
			// A key of 0 means no restriction; the article group and supplier steps treat 0 the
			// same way.
			if (_FilterParameter.KeySaison == 0) {
				return;
			}

			_Filter.Add(_ErstelleGleichFilter("agru_key_saison", _FilterParameter.KeySaison));
		}

		private void _ErstelleAgruFilter() {
			if (_FilterParameter.KeyAgru == 0) {
				return;
			}

			_Filter.Add(_ErstelleGleichFilter("ivop_key_agru", _FilterParameter.KeyAgru));
		}

		private void _ErstelleLiefFilter() {
			if (_FilterParameter.KeyLief == 0) {
				return;
			}

			_Filter.Add(_ErstelleGleichFilter("ivok_key_lief", _FilterParameter.KeyLief));
		}

		private void _VonFilterErstellen(ICollection<Filterkriterium> redatFilterliste, ICollection<Filterkriterium> wedatFilterliste) {
			if (!_FilterParameter.Von.HasValue) {
				return;
			}

			// Drops the time of day, so a Von at 14:30 still includes entries from 00:00 that day.
			var von = new DateTime(_FilterParameter.Von.Value.Year, _FilterParameter.Von.Value.Month, _FilterParameter.Von.Value.Day);
			redatFilterliste.Add(_ErstelleGtFilter("ivok_rechnungsdatum", von));
			wedatFilterliste.Add(_ErstelleGtFilter("wkop_eingangsdatum", von));
		}

		private void _BisFiltererstellen(ICollection<Filterkriterium> redatFilterliste, ICollection<Filterkriterium> wedatFilterliste) {
			if (!_FilterParameter.Bis.HasValue) {
				return;
			}
			// Sets the upper bound to 23:59:00 on the Bis day; with the inclusive comparison,
			// entries up to that minute are included.
			var bis = new DateTime(_FilterParameter.Bis.Value.Year, _FilterParameter.Bis.Value.Month, _FilterParameter.Bis.Value.Day, 23, 59, 00);
			redatFilterliste.Add(_ErstelleLtFilter("ivok_rechnungsdatum", bis));
			wedatFilterliste.Add(_ErstelleLtFilter("wkop_eingangsdatum", bis));
		}
	
		}
	
	}
