/*
 * Extends the base filter converter so that criteria on abes_key_fili go into a separate
 * AbesStatement instead of the base output. Criteria on mapl_key_mapl are also copied into
 * AmplStatement. Both strings are cleared together with the base state, and a trailing AND or OR
 * is trimmed from them whenever the base trims its own. Each term ends with the joining word
 * passed in, which the trim step later strips from the last term.
 */
using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;


namespace Implementationen
{
	public class MpaFilterWandler : FilterWandlerOhneParameter, IMpaFilterWandler
	{
		public string AbesStatement { get; set; }

		public string AmplStatement { get; set; }



		protected override void _HaengeFilterkriterienListeAn(Filterkriterium wert, string verknuepfung)
		{
			if(wert.Tabellenfeld != "abes_key_fili")
			{
				base._HaengeFilterkriterienListeAn(wert, verknuepfung);
				return;
			}
			// The list becomes one group: open parenthesis, nested criteria, trailing joining word
			// trimmed, closing parenthesis, then verknuepfung.
			AbesStatement += "(";
			_ErzeugeAbesFilterFuer(wert.FilterListe);
			_EntferneAbschliessendesAndOderOr();
			AbesStatement = AbesStatement + ")" + verknuepfung;
		}

		protected override void _HaengeFilterkriteriumAn(Filterkriterium wert, string verknuepfung)
		{
			if (wert.Tabellenfeld != "abes_key_fili")
			{
				base._HaengeFilterkriteriumAn(wert, verknuepfung);
			}
			else
			{
				// hack for SelectIn und SelectNotIn - siehe Wiki
				if((wert.Operator == Operator.SelectIn || wert.Operator == Operator.SelectNotIn) && !(wert.Wert is Array))
				{
					// A non-array value is written as it stands between the brackets from
					// _SetzeKlammer instead of going through _ErzeugeParameter.
					AbesStatement += wert.Operator == Operator.IstNull
						|| wert.Operator == Operator.IstNichtNull 
								   ? wert.Tabellenfeld + " " + wert.Operator + verknuepfung
								   : wert.Tabellenfeld + " "
									 + wert.Operator + " "
									 + _SetzeKlammer(wert, "(")
									 + wert.Wert
									 + _SetzeKlammer(wert, ")")
									 + verknuepfung;
				}
				else
				{
					AbesStatement += wert.Operator == Operator.IstNull
						|| wert.Operator == Operator.IstNichtNull 
								   ? wert.Tabellenfeld + " " + wert.Operator + verknuepfung
								   : wert.Tabellenfeld + " "
									 + wert.Operator + " "
									 + _ErzeugeParameter(wert) + _ErzeugeEscapeZeichen(wert) + verknuepfung;
				}
			}
			// This check runs after the branch above, so a criterion on mapl_key_mapl is appended
			// by the base and also added to AmplStatement.
			if(wert.Tabellenfeld == "mapl_key_mapl")
			{
				_SetzeAmplFilter(wert, verknuepfung); 
			}
		}

		protected override void _SetzeStatusZurueck()
		{
			base._SetzeStatusZurueck();
			AbesStatement = string.Empty;
			AmplStatement = string.Empty;
		}

		protected override void _EntferneAbschliessendesAndOderOr()
		{ 
			base._EntferneAbschliessendesAndOderOr();
			_EntferneAbschliessendesAndOderOrAbesStatement();
			_EntferneAbschliessendesAndOderOrAmplStatement();
		}

		private void _EntferneAbschliessendesAndOderOrAbesStatement()
		{
			// Each check removes at most one ending, and " OR " is tested before " AND ".
			if(!string.IsNullOrEmpty(AbesStatement) && AbesStatement.Substring(AbesStatement.Length - 4, 4) == " OR ")
			{
				AbesStatement = AbesStatement.Substring(0, AbesStatement.Length - 4);
			}
			if(!string.IsNullOrEmpty(AbesStatement) && AbesStatement.Substring(AbesStatement.Length - 5, 5) == " AND ")
			{
				AbesStatement = AbesStatement.Substring(0, AbesStatement.Length - 5);
			}
		}

		private void _EntferneAbschliessendesAndOderOrAmplStatement()
		{    
			if (!string.IsNullOrEmpty(AmplStatement) && AmplStatement.Substring(AmplStatement.Length - 4, 4) == " OR ")
			{
				AmplStatement = AmplStatement.Substring(0, AmplStatement.Length - 4);
			}
			if (!string.IsNullOrEmpty(AmplStatement) && AmplStatement.Substring(AmplStatement.Length - 5, 5) == " AND ")
			{
				AmplStatement = AmplStatement.Substring(0, AmplStatement.Length - 5);
			}
		}

		private void _ErzeugeAbesFilterFuer(System.Collections.Generic.IEnumerable<Filterkriterium> listeOderFilter)
		{
			foreach(var filter in listeOderFilter)
			{
				_ErweitereFilterUm(filter);
				// The trailing joining word is trimmed from all statements before the text from
				// _Filtertyp for this filter is appended to AbesStatement.
				_EntferneAbschliessendesAndOderOr();
				AbesStatement += _Filtertyp(filter);
			}
		}

		private void _SetzeAmplFilter(Filterkriterium wert, string verknuepfung)
		{
		    // hack for SelectIn und SelectNotIn - siehe Wiki
		    if ((wert.Operator == Operator.SelectIn || wert.Operator == Operator.SelectNotIn) && !(wert.Wert is Array))
		    {
		        AmplStatement += wert.Operator == Operator.IstNull
										 || wert.Operator == Operator.IstNichtNull
											 ? wert.Tabellenfeld + " " + wert.Operator + verknuepfung
											 : wert.Tabellenfeld + " "
											   + wert.Operator + " "
											   + _SetzeKlammer(wert, "(")
											   + wert.Wert
											   + _SetzeKlammer(wert, ")")
											   + verknuepfung;
		    }
		    else
		    {
		        AmplStatement += wert.Operator == Operator.IstNull || wert.Operator == Operator.IstNichtNull ?
		                              wert.Tabellenfeld + " " + wert.Operator + verknuepfung :
		                              wert.Tabellenfeld + " " +
		                              wert.Operator + " " + _ErzeugeParameter(wert) + _ErzeugeEscapeZeichen(wert) + verknuepfung;
		    }
			//Noch ein Hack. Hier können verschachtelte Tabellen mit gleichem Namen der Schlüsselfelder bedient werden. Dies interessiert mittlerweile massiv die zu verschlankenden Virtapos-Preise einer MPA-Aktion zu filtern.
			AmplStatement = AmplStatement.Replace("mapl_key_mapl", "ampl_key_mapl");
		}
	}
}
