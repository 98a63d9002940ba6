/*
 * Builds one return receipt (RetourenBeleg) from a header, the return articles and an optional
 * Rvwb record, either for a client or for a branch. Initialisiere must run first, since both
 * builders read the stored parameters. Both public methods go through _ErstelleNeuenBelegAus,
 * which fills the receipt from the articles, numbers and annotates the articles and sets the
 * report settings. When a Rvwb record is given, its print type, sender key, branch flag, print
 * date and return number replace the defaults.
 */
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Implementationen
{
	public class RetourenBelegErstellerBasis : IRetourenBelegErstellerBasis
	{
		private ServerParameter _ServerParameter;
		private RetourenBelegparameter _ReportParameter;

		#region IRetourenBelegErstellerBasis-Members

		public void Initialisiere(ServerParameter serverParameter, RetourenBelegparameter bestellParameter)
		{
			_ServerParameter = serverParameter;
			_ReportParameter = bestellParameter;
		}

		/// <summary>
		/// Without a Rvwb record, the client key is the sender, branch-wise printing is off, the
		/// current time is the print date and no return number is set.
		/// </summary>
		public RetourenBeleg ErstelleBelegFuerMandant(BestellMandant mandant, RetourenBelegkopf kopf, IList<RetourenBelegartikel> artikel, Rvwb rvwb)
		{
			var beleg = _ErstelleNeuenBelegAus(mandant, kopf, artikel, rvwb == null
							? _ReportParameter.Druckart
							: (RetourenDruckart)rvwb.rvwb_druckart);
			beleg.KeyAbsender = rvwb == null ? mandant.KeyMand : rvwb.rvwb_key_absender;
			beleg.FilialweiseDrucken = rvwb != null && rvwb.rvwb_filialweise;
			beleg.Druckdatum = rvwb == null ? DatumsBereitsteller.Jetzt() : rvwb.rvwb_druckdatum;
			beleg.Retourennummer = rvwb == null ? null : rvwb.rvwb_retourennummer;
			beleg.Adre = mandant.Adre;
			return beleg;
		}

		public RetourenBeleg ErstelleBelegFuerFiliale(BestellMandant mandant, RetourenBelegkopf kopf, IList<RetourenBelegartikel> artikel, BestellFiliale fili, Rvwb rvwb)
		{
			var beleg = _ErstelleNeuenBelegAus(mandant, kopf, artikel, rvwb == null ? _ReportParameter.Druckart : (RetourenDruckart)rvwb.rvwb_druckart);
			beleg.KeyAbsender = rvwb == null ? fili.KeyFili : rvwb.rvwb_key_absender;
			// Unlike the client path, branch-wise printing defaults to true here when no Rvwb
			// record is given.
			beleg.FilialweiseDrucken = rvwb == null || rvwb.rvwb_filialweise;
			beleg.Druckdatum = rvwb == null ? DatumsBereitsteller.Jetzt() : rvwb.rvwb_druckdatum;
			beleg.Retourennummer = rvwb == null ? null : rvwb.rvwb_retourennummer;
			beleg.Adre = fili.Adre;
			beleg.Filiale = fili;
			// Called again because the first call inside _ErstelleNeuenBelegAus ran before Filiale
			// was set, so FilialKurz was still empty then.
			_SetzeParameterFuerDenReport(beleg);

			return beleg;
		}

		#endregion IRetourenBelegErstellerBasis-Members

		private RetourenBeleg _ErstelleNeuenBelegAus(BestellMandant mandant, RetourenBelegkopf kopf, IList<RetourenBelegartikel> artikel, RetourenDruckart druckart)
		{
			// The article list must hold at least one entry, because the VAT rate and publisher
			// data come from the first article and _ErstelleLetztenBearbeiterAus calls First().
			// For report type Rvwp2 the passed print type is ignored and collective printing
			// without text is used.
			var beleg = new RetourenBeleg
							{
								Mandanten = mandant,
								Kopf = kopf,
								Artikel = artikel,
								VollerMwstSatzProzent = artikel[0].KostenMwstProzent,
								Druckart = (_ReportParameter.Reportsart == RetourenReportsart.Rvwp2
									? RetourenDruckart.SammeldruckKeineText
									: druckart),
								Lieferscheinnummer = _ErstelleLieferscheinNrAus(artikel),
								WeDatum = _ErstelleWareneingangsdatumAus(artikel),
								LetzterBearbeiter = _ErstelleLetztenBearbeiterAus(artikel),
								Veroeffentlicher = artikel[0].Veroeffentlicher,
								VerEmail = artikel[0].VerEmail,
								VerTelefon = artikel[0].VerTelefon,
								Veroeffentlichungsdatum = artikel[0].Veroeffentlichungsdatum
							};
			// Only Rvwb and Rvwp1 set a return type; for other report types Retourenart is left as
			// it is.
			if (_ReportParameter.Reportsart == RetourenReportsart.Rvwb)
			{
				beleg.Retourenart = 0;
			}
			else if (_ReportParameter.Reportsart == RetourenReportsart.Rvwp1)
			{
				beleg.Retourenart = 1;
			}
			_SetzeLiefInfoBeimArtikelUndBildeSummen(beleg, kopf);
			_SetzeParameterFuerDenReport(beleg);
			return beleg;
		}

		private string _ErstelleLetztenBearbeiterAus(IEnumerable<RetourenBelegartikel> artikel)
		{
			// Takes the editor of the most recently changed article. On equal timestamps the
			// earliest in list order wins, because OrderByDescending is stable.
			var letzterBearbeiterArtikel = artikel.OrderByDescending(a => a.LetzteAenderung).First();
			return letzterBearbeiterArtikel.LetzterBearbeiter;
		}

		private string _ErstelleWareneingangsdatumAus(IEnumerable<RetourenBelegartikel> artikel)
		{
			// Only articles with a goods-receipt value count. Their WeDatum texts are ordered by
			// that value, deduplicated and joined with commas, and no such article gives an empty
			// string.
			var daten = artikel.Where(a => a.Wareneingang.HasValue).OrderBy(a => a.Wareneingang).Select(a => a.WeDatum).Distinct();
			return string.Join(",", daten);
		}

		private string _ErstelleLieferscheinNrAus(IEnumerable<RetourenBelegartikel> artikel)
		{
			// Example: numbers "B", "", "A", "B" give "A,B".
			var nrs = artikel.Where(a => !string.IsNullOrEmpty(a.Lieferscheinnummer)).OrderBy(a => a.Lieferscheinnummer).Select(a => a.Lieferscheinnummer).Distinct();
			return string.Join(",", nrs);
		}

		private void _SetzeLiefInfoBeimArtikelUndBildeSummen(RetourenBeleg beleg, RetourenBelegkopf kopf)
		{
			var retourenPosNr = 1;
			foreach (var artikel in beleg.Artikel)
			{
				artikel.KeyLief = kopf.KeyLief;
				artikel.LiefKurz = kopf.LiefKurz;
				artikel.LieferantIstVereinigung = kopf.LieferantIstVereinigung;
				artikel.HausWaehrung = beleg.HausWaehrung;
				artikel.Sprache = _ServerParameter.Sprache;
				// Only articles without a return number are numbered, consecutively from 1. For
				// [none, "R1", none], the first and third articles get 1 and 2.
				if (string.IsNullOrEmpty(artikel.Retourennummer))
				{
					artikel.RetourenPosNr = retourenPosNr++;
				}

				if (_ReportParameter.BemerkungDrucken == false)
				{
					artikel.Bemerkung = string.Empty;
				}
			}
		}

		private void _SetzeParameterFuerDenReport(RetourenBeleg beleg)
		{
			beleg.Sprache = _ServerParameter.Sprache;
			// For branch 12 with short name "Nord" this gives " / 12 Nord"; without a branch it is
			// empty.
			beleg.FilialKurz = beleg.Filiale == null ? string.Empty : beleg.FilialKurz = string.Format(" / {0} {1}", beleg.Filiale.Fili.fili_fili, beleg.Filiale.Fili.fili_kurz);
			// An empty or blank ReportPfad leaves just the file name. A print type without a
			// sub-report yields an empty file name.
			beleg.SubReport = System.IO.Path.Combine(
								string.IsNullOrWhiteSpace(_ReportParameter.ReportPfad) ? string.Empty : _ReportParameter.ReportPfad,
								_ErmittleSubReport(beleg.Druckart));
		}

		private string _ErmittleSubReport(RetourenDruckart druckart)
		{
			switch (druckart)
			{
				case RetourenDruckart.Einzeln:
					return "RetourenSubReportEinzeldruck.trdx";
				case RetourenDruckart.SammeldruckKeineText:
					return "RetourenSubReportSammeldruckKeineTextAusweis.trdx";
				case RetourenDruckart.Sammeldruck:
					return "RetourenSubReportSammeldruckMitTextAusweis.trdx";
				default:
					return string.Empty;
			}
		}
	}
}
