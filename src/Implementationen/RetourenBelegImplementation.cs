/*
 * Collects return receipts for the return keys in the report parameters. HoleAlleFuerParameter
 * stores and checks the parameters, loads the matching articles, then lets the data service build
 * receipts for each supplier. It builds one batch from articles without a return number, and one
 * receipt per existing return number from articles reloaded for that supplier and number. The
 * results of a call live in fields that each call overwrites, and errors reported by the data
 * service are gathered in Fehler.
 */
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Implementationen
{
	public class RetourenBelegImplementation : ImplementationenBasis<RetourenBelegartikel, IRetourenBelegartikelMapper>, IRetourenBelegService
	{
		#region Properties

		readonly IRetourenReportDatenService _BelegDatenService;
		private RetourenBelegparameter _ReportParameter;
		private ServerParameter _ServerParameter;
		private ObservableCollection<RetourenBelegartikel> _Artikel;
		private IList<RetourenBeleg> _Belege;
		private string _RetourenNrListeAlsString;

		/// <summary>
		/// Reset to a new object by each HoleAlleFuerParameter and AktualisiereReports call, then
		/// filled with the data service's errors.
		/// </summary>
		public FehlerObjekt Fehler { get; private set; }

		#endregion Properties

		#region Constructors

		public RetourenBelegImplementation()
			: this(new RetourenBelegartikelMapper(), new RetourenReportDatenService())
		{
		}

		public RetourenBelegImplementation(IRetourenBelegartikelMapper retourenBelegartikelMapper, IRetourenReportDatenService belegDatenService)
			: base(retourenBelegartikelMapper)
		{
			_BelegDatenService = belegDatenService;
		}

		#endregion Constructors

		#region IRetourenBelegService-Members

		public IList<RetourenBeleg> HoleAlleFuerParameter(ServerParameter serverParameter, RetourenBelegparameter reportParameter)
		{
			// _PruefeParameter has to run first, because the later steps read the fields it sets.
			_PruefeParameter(serverParameter, reportParameter);
			_ErmittleOptionBemerkungDrucken();
			_ErstelleRetourenNrListeFuerFilter();
			_HoleRetourenArtikel();
			// When no articles were loaded, an empty collection is returned instead of null.
			var belege = _SindDieNotwendigenDatenvorhanden()
							? _ErstelleBelegdaten()
							: new ObservableCollection<RetourenBeleg>();
			return belege;
		}

		#endregion IRetourenBelegService-Members

		private void _ErmittleOptionBemerkungDrucken()
		{
			_BelegDatenService.TrageOptionenInRetourenBelegparameterEin(_ServerParameter, _ReportParameter);
		}

		private void _PruefeParameter(ServerParameter serverParameter, RetourenBelegparameter reportParameter)
		{
			if (serverParameter == null) throw new System.ArgumentNullException("serverParameter");
			if (reportParameter == null) throw new System.ArgumentNullException("reportParameter");
			// A null or empty return list is rejected before any field is changed.
			if (reportParameter.Retouren == null || reportParameter.Retouren.Any() == false) throw new System.ArgumentException("Keine Retoure.");
			_ReportParameter = reportParameter;
			_ServerParameter = serverParameter;
			Fehler = new FehlerObjekt();
		}

		private void _ErstelleRetourenNrListeFuerFilter()
		{
			var builder = new StringBuilder();
			foreach (var retouren in _ReportParameter.Retouren)
			{
				builder.AppendFormat("{0},", retouren);
			}
			// Keys 5, 7 and 9 give "5,7,9,"; the trailing comma is then removed to give "5,7,9"
			// for the SelectIn filter.
			_RetourenNrListeAlsString = builder.ToString().EntferneAmEnde(",");
		}

		protected void _HoleRetourenArtikel()
		{
			_Artikel = Mapper.HoleAlleFuerFilter(_ServerParameter, _ErstelleRetourenFilter());
		}

		private IList<Filterkriterium> _ErstelleRetourenFilter()
		{
			return Filterkriterium.FilterkriterienFuer(Filtertyp.UND, Operator.SelectIn, "rvwp_key_rvwp", _RetourenNrListeAlsString);
		}

		protected bool _SindDieNotwendigenDatenvorhanden()
		{
			// A missing result is logged with the key list, and the caller then skips receipt
			// creation.
			var id = _Artikel != null && _Artikel.Any();
			if (id == false)
			{
				LogSchreiber.SchreibeLogEintrag(LogLevel.Error, string.Format("Artikel für {0} konnte nicht erstellt werden.", _RetourenNrListeAlsString), _ServerParameter.UserId, "IPOS");
			}
			return id;
		}

		protected IList<RetourenBeleg> _ErstelleBelegdaten()
		{
			_Initialisiere();
			var lieferanten = _SortiereUndGruppiereNachLieferantennummer();
			foreach (var lieferant in lieferanten)
			{
				_ErstelleBelegeFuerEinenLieferantenAus(lieferant);
			}
			return _Belege;
		}

		private void _Initialisiere()
		{
			_Belege = new List<RetourenBeleg>();
		}

		private IEnumerable<RetourenBelegartikel> _SortiereUndGruppiereNachLieferantennummer()
		{
			// Keeps one representative article per supplier number, in ascending order. Its
			// KeyLief then selects that supplier's articles.
			return _Artikel.OrderBy(a => a.LieferantenNr).GroupBy(a => a.LieferantenNr).Select(a => a.First()).ToList();
		}

		private void _ErstelleBelegeFuerEinenLieferantenAus(RetourenBelegartikel lieferant)
		{
			_ErstelleNeueBelegeFuer(lieferant);
			_ErstelleGedruckteBelegeFuer(lieferant);
			// Pads every receipt built so far, not only this supplier's. PadRight to 8 leaves
			// strings of 8 or more characters unchanged, so repeat passes do nothing; for example,
			// "1234" becomes "1234" plus four spaces.
			_PasseRetourenNummerFuerBarcodeAn();
		}

		private void _PasseRetourenNummerFuerBarcodeAn()
		{
			foreach (var report in _Belege)
			{
				if (string.IsNullOrEmpty(report.Retourennummer))
				{
					continue;
				}
				report.Retourennummer = report.Retourennummer.PadRight(8, ' ');
			}
		}

		private void _ErstelleNeueBelegeFuer(RetourenBelegartikel lieferant)
		{
			var artikel = _ErmittleNeueArtikelFuerEinenLieferant(lieferant);
			if (artikel == null || artikel.Any() == false)
			{
				return;
			}

			_ErstelleNeueBelegeFuerEinenLieferant(artikel);
		}

		private void _ErstelleNeueBelegeFuerEinenLieferant(IList<RetourenBelegartikel> artikel)
		{
			// The data service may return several receipts for one supplier; a null or empty
			// result adds nothing.
			var reporte = _BelegDatenService.ErstelleNeueBelegeFuerEinenLieferant(_ReportParameter, _ServerParameter, artikel);
			if (reporte != null && reporte.Any())
			{
				_Belege.AddRange(reporte);
			}
			// Errors are copied after every call, so Fehler accumulates across suppliers.
			if (_BelegDatenService.Fehler != null && _BelegDatenService.Fehler.HatFehler())
			{
				Fehler.AddRange(_BelegDatenService.Fehler);
			}
		}

		private IList<RetourenBelegartikel> _ErmittleNeueArtikelFuerEinenLieferant(RetourenBelegartikel lieferant)
		{
			// New articles are those of this supplier that still have no return number.
			return _Artikel.Where(a => a.KeyLief == lieferant.KeyLief && string.IsNullOrEmpty(a.Retourennummer)).ToList();
		}

		private void _ErstelleGedruckteBelegeFuer(RetourenBelegartikel lieferant)
		{
			var retouren = _SortiereUndGruppiereNachRetourennummer(lieferant);
			foreach (var retoure in retouren)
			{
				_ErstelleGedrucktenBelegAus(retoure);
			}
		}

		private IEnumerable<RetourenBelegartikel> _SortiereUndGruppiereNachRetourennummer(RetourenBelegartikel lieferant)
		{
			// Already numbered articles are reduced to one representative per return number,
			// sorted by that number.
			return _Artikel.Where(a => a.KeyLief == lieferant.KeyLief && string.IsNullOrEmpty(a.Retourennummer) == false)
						.OrderBy(a => a.Retourennummer).GroupBy(a => a.Retourennummer).Select(a => a.First()).ToList();
		}

		private void _ErstelleGedrucktenBelegAus(RetourenBelegartikel retoure)
		{
			// The articles are queried again by supplier key and return number. The receipt
			// therefore holds every position of that return, not only those among the requested
			// keys.
			var artikel = Mapper.HoleAlleFuerFilter(_ServerParameter, _ErstelleRetoureFilterAus(retoure.KeyLief, retoure.Retourennummer));
			if (artikel == null || artikel.Any() == false)
			{
				return;
			}
			_ErstelleGedrucktenBelegAus(artikel);
		}

		private IList<Filterkriterium> _ErstelleRetoureFilterAus(int keyLief, string retourennummer)
		{
			var filter = new List<Filterkriterium>
			{
				Filterkriterium.FilterkriteriumFuer(Filtertyp.UND, Operator.Gleich, "rvwp_key_lief", keyLief),
				Filterkriterium.FilterkriteriumFuer(Filtertyp.UND, Operator.Gleich, "rvwp_retourennummer", retourennummer)
			};
			// For Rvwp2, only positions whose supplier status is greater than 0 and less than 9
			// are taken.
			if (_ReportParameter.Reportsart == RetourenReportsart.Rvwp2)
			{
				filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.UND, Operator.GroesserAls, "rvwp_status_lieferant", (byte)0));
				filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.UND, Operator.KleinerAls, "rvwp_status_lieferant", (byte)9));
			}
			return filter;
		}

		private void _ErstelleGedrucktenBelegAus(ObservableCollection<RetourenBelegartikel> artikel)
		{
			var report = _BelegDatenService.ErstelleGedrucktenBelegAus(_ReportParameter, _ServerParameter, artikel);
			if (report != null)
			{
				_Belege.Add(report);
			}

			if (_BelegDatenService.Fehler != null && _BelegDatenService.Fehler.HatFehler())
			{
				Fehler.AddRange(_BelegDatenService.Fehler);
			}
		}

		/// <summary>
		/// Works independently of HoleAlleFuerParameter: it only resets Fehler, passes the receipts
		/// to the data service and copies its errors.
		/// </summary>
		public void AktualisiereReports(ServerParameter serverParameter, RetourenBelegparameter reportParameter, IList<RetourenBeleg> reports)
		{
			Fehler = new FehlerObjekt();
			_BelegDatenService.AktualisiereReports(serverParameter, reports, reportParameter);
			if (_BelegDatenService.Fehler != null && _BelegDatenService.Fehler.HatFehler())
			{
				Fehler.AddRange(_BelegDatenService.Fehler);
			}
		}
	}
}
