/*
 * Builds the article-fetch parameters for a price module action from one Mpak record. The record's
 * key, dates, time range, AQ limits and profitability limits are copied in first. Only when the
 * record carries filter JSON are a status criterion and the JSON criteria combined and handed to
 * the filter converter. The converter's three statements are then copied in as fragments that
 * start with AND.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;


namespace Implementationen
{
	public class MpaArtikelParameterErsteller : IMpaArtikelParameterErsteller
	{
		private readonly IJsonSerialisierer _JsonSerialisierer;
		private readonly IMpaFilterWandler _MpaFilterWandler;



		public MpaArtikelParameterErsteller() : this(new JsonSerialisierer(), new MpaFilterWandler())
		{
		}

		public MpaArtikelParameterErsteller(IJsonSerialisierer jsonSerialisierer, IMpaFilterWandler mpaFilterWandler)
		{
			_JsonSerialisierer = jsonSerialisierer;
			_MpaFilterWandler = mpaFilterWandler;
		}



		public MpaPreismodulArtikelHolenParameter ErstelleParameterAus(Mpak aktion, bool iposNl, int? keyAgru = null)
		{
			_PruefeParameter(aktion);
			var result = new MpaPreismodulArtikelHolenParameter { KeyMpak = aktion.mpak_key_mpak, Where = string.Empty, AbesFili = string.Empty, OhneBestandLaden = aktion.mpak_ohne_bestand_laden, MpakVon = aktion.mpak_von, MpakBis = aktion.mpak_bis, KeyAgru = keyAgru};
			_SetzeAqUndProfWerte(aktion, iposNl, result);
			// Without filter JSON, Where and AbesFili stay empty and AmplStatement is never
			// assigned.
			if (string.IsNullOrWhiteSpace(aktion.mpak_filter))
			{
				return result;
			}
			var filterliste = _ErstelleFilter(aktion);
			filterliste.AddRange(_HoleFilterAusJson(aktion));
			// If the converter reports failure, the result is returned with those same empty
			// fragments.
			if (!_MpaFilterWandler.Wandle(filterliste))
			{
				return result;
			}
			if (!string.IsNullOrWhiteSpace(_MpaFilterWandler.WhereStatement))
			{
				result.Where = " AND " + _MpaFilterWandler.WhereStatement;
			}
			if (!string.IsNullOrWhiteSpace(_MpaFilterWandler.AbesStatement))
			{
				result.AbesFili = " AND " + _MpaFilterWandler.AbesStatement;
			}
			if(!string.IsNullOrWhiteSpace(_MpaFilterWandler.AmplStatement))
			{
				// A statement containing OR is wrapped in parentheses so the leading AND covers
				// the whole group, so "a OR b" becomes " AND (a OR b)".
				result.AmplStatement = _MpaFilterWandler.AmplStatement.Contains(" OR ") ? " AND (" + _MpaFilterWandler.AmplStatement + ")" : " AND " + _MpaFilterWandler.AmplStatement;
			}
			return result;
		}



		private void _PruefeParameter(Mpak aktion)
		{
			if (aktion == null)
			{
				throw new ArgumentNullException(nameof(aktion));
			}
		}

		private void _SetzeAqUndProfWerte(Mpak aktion, bool iposNl, MpaPreismodulArtikelHolenParameter parameter)
		{
			// Both bounds must be set, and if only one is, both are cleared. When both are set,
			// the start moves to the beginning of its day and the end to the end of its day.
			if (aktion.mpak_zeitraum_von.HasValue && aktion.mpak_zeitraum_bis.HasValue)
			{
				parameter.ZeitraumVon = aktion.mpak_zeitraum_von.Value.SetzeZeitAufTagesAnfang();
				parameter.ZeitraumBis = aktion.mpak_zeitraum_bis.Value.SetzeZeitAufTagesEnde();
			}
			else
			{
				parameter.ZeitraumVon = null;
				parameter.ZeitraumBis = null;
			}
			parameter.AqVon = aktion.mpak_aq_von;
			parameter.AqBis = aktion.mpak_aq_bis;
			// Profitability limits pass through only when iposNl is true; otherwise they are null.
			parameter.ProfVon = iposNl ? aktion.mpak_profitability_von : null;
			parameter.ProfBis = iposNl ? aktion.mpak_profitability_bis : null;
		}

		private IList<Filterkriterium> _ErstelleFilter(Mpak aktion)
		{
			var result = new List<Filterkriterium>();
			// Any other Nos value adds no criterion; a criterion added here comes before the JSON
			// criteria in the list.
			if (aktion.Nos == MpakNos.Aktiv)
			{
				result.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "aaus_nos_aktiv", true));
			}
			else if (aktion.Nos == MpakNos.Inaktiv)
			{
				result.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "aaus_nos_aktiv", false));
			}
			return result;
		}

		private IEnumerable<Filterkriterium> _HoleFilterAusJson(Mpak aktion)
		{
			var filterObjekt = _JsonSerialisierer.DeSerialisiere<FilterMakro>(aktion.mpak_filter);
			// A null deserialization result or an empty filter list yields an empty list.
			if (filterObjekt?.Filter == null || !filterObjekt.Filter.Any())
			{
				return new List<Filterkriterium>();
			}
			return filterObjekt.Filter;
		}
	}
}
