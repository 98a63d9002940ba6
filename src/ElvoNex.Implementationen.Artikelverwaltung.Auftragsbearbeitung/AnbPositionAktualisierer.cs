/*
 * Keeps an order's position list in step with freshly loaded positions of four kinds: without
 * order (KeyWkop and KeyWpar above zero), with order (those keys zero, BestellNr and LfdNr above
 * zero), DesAdv, and new article (all four keys zero, Offen and Menge zero, and DesAdvMenge
 * non-zero or zero). A caller first fixes the booked reference positions in one of two ways:
 * LadeFuer/LadeFuerErstverteilung, which also fetch the four lists through IAnbPositionsLader, or
 * ErstelleAnbPositionSuchParameterFuer, followed by the three-argument Aktualisiere with lists
 * already loaded. Aktualisiere then handles each kind in turn. Order positions that match a booked
 * position but have no loaded counterpart are removed from the order and selection lists. Each
 * loaded position either updates its matching order position or is appended. All of this runs
 * through instance fields shared between the load and update calls, and each load resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff.Artikelverwaltung.Auftragsbearbeitung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
	public class AnbPositionAktualisierer : IAnbPositionAktualisierer
	{
		/// <summary>
		/// Fetches the four loaded lists and reports errors through its Fehler; used only by the
		/// LadeFuer path.
		/// </summary>
		private readonly IAnbPositionsLader _AnbPositionsLader;
		/// <summary>
		/// Fills sortiments into order positions that received loaded values.
		/// </summary>
		private readonly IAnbPositionSortimentErmittler _AnbPositionSortimentErmittler;
		/// <summary>
		/// Picks the updatable positions and builds search parameters from them for the path that
		/// passes loaded lists in.
		/// </summary>
		private readonly IAnbPositionenSucher _AnbPositionenSucher;
		/// <summary>
		/// Reference set of booked positions: the removal steps select from it which order
		/// positions to check. It is a copy of the positions passed to a load, or the sucher's
		/// result.
		/// </summary>
		private IList<AnbPosition> _GebuchtePositionen;
		/// <summary>
		/// Caller-owned lists changed in place by Aktualisiere: positions are removed from both,
		/// and loaded positions are appended to the order list.
		/// </summary>
		private IList<AnbPosition> _AusgewaehltePositionen;
		private IList<AnbPosition> _Auftragspositionen;
		/// <summary>
		/// The four loaded lists. Each stays null when loading was skipped or failed, which turns
		/// the matching update step into a no-op.
		/// </summary>
		private IList<AnbPosition> _GeladenenPositionenMitAuftrag;
		private IList<AnbPosition> _GeladenenPositionenOhneAuftrag;
		private IList<AnbPosition> _GeladenenPositionenFuerDesAdv;
		private IList<AnbPosition> _GeladenenPositionenFuerNeuenArtikel;
		/// <summary>
		/// Kept across calls: the overloads without a ServerParameter reuse the last one set, which
		/// is null if none was ever passed.
		/// </summary>
		private ServerParameter _ServerParameter;

		/// <summary>
		/// Collects loader errors. It is replaced with an empty object on every reset, so it
		/// reports only the latest load.
		/// </summary>
		public FehlerObjekt Fehler { get; protected set; }

		/// <summary>
		/// Wires the concrete loader, sortiment ermittler and sucher; the other constructor takes
		/// them as parameters so they can be substituted.
		/// </summary>
		public AnbPositionAktualisierer() : this(new AnbPositionsLader(),
			new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AnbPositionSortimentErmittler(),
			new AnbPositionenSucher()) {}

		public AnbPositionAktualisierer(IAnbPositionsLader positionsLader,
			IAnbPositionSortimentErmittler positionSortimentErmittler, IAnbPositionenSucher positionenSucher)
		{
			_AnbPositionsLader = positionsLader;
			_AnbPositionSortimentErmittler = positionSortimentErmittler;
			_AnbPositionenSucher = positionenSucher;
		}

		/// <summary>
		/// Runs before each load and before building search parameters: empty booked list, all four
		/// loaded lists null, fresh error object. An empty or failed load therefore cannot leave
		/// lists from an earlier load in place.
		/// </summary>
		private void _Initialisiere()
		{
			_GebuchtePositionen = new List<AnbPosition>();
			_UebernehmeDaten(null, null, null, null);
			Fehler = new FehlerObjekt();
		}

		/// <summary>
		/// False both for null and for an empty sequence.
		/// </summary>
		private bool _IstDieListenGueltig(IEnumerable<AnbPosition> positionen) =>
			positionen != null && positionen.Any();

		/// <summary>
		/// Stores the server parameter for this and later loads, then loads through the loader's
		/// normal path.
		/// </summary>
		public void LadeFuer(ServerParameter serverParameter, IList<AnbPosition> positionen)
		{
			_ServerParameter = serverParameter;
			_LadeFuer(positionen);
		}

		public void LadeFuer(IList<AnbPosition> positionen)
		{
			_LadeFuer(positionen);
		}

		/// <summary>
		/// Same as LadeFuer, except that the loader's LadeFuerErstverteilung does the fetch.
		/// </summary>
		public void LadeFuerErstverteilung(ServerParameter serverParameter, IList<AnbPosition> positionen)
		{
			_ServerParameter = serverParameter;
			_LadeFuer(positionen, true);
		}

		public void LadeFuerErstverteilung(IList<AnbPosition> positionen)
		{
			_LadeFuer(positionen, true);
		}

		/// <summary>
		/// Null or empty input returns right after the reset, leaving the loaded lists null, so a
		/// following Aktualisiere changes nothing.
		/// </summary>
		private void _LadeFuer(IList<AnbPosition> positionen, bool erstverteilung = false)
		{
			_Initialisiere();
			if (!_IstDieListenGueltig(positionen))
				return;

			_LadePositionen(positionen, erstverteilung);
		}

		private void _LadePositionen(IList<AnbPosition> positionen, bool erstverteilung)
		{
			// Copies the caller's list, so later changes to it do not alter the reference set used
			// for removals.
			_GebuchtePositionen = new List<AnbPosition>(positionen);
			if (erstverteilung)
				_AnbPositionsLader.LadeFuerErstverteilung(_ServerParameter, positionen);
			else
				_AnbPositionsLader.LadeFuer(_ServerParameter, positionen);

			_PruefeUndUebernehmeDaten();
		}

		private void _PruefeUndUebernehmeDaten()
		{
			// Loader errors are appended before the check. Any error keeps the four loaded lists
			// null.
			Fehler.AddRange(_AnbPositionsLader.Fehler);
			if (!Fehler.HatFehler())
			{
				// Stores the list references the loader's properties return; the update steps
				// later append those very instances to the order list.
				_UebernehmeDaten(_AnbPositionsLader.ListeDerPositionenMitAuftrag,
					_AnbPositionsLader.ListeDerPositionenOhneAuftrag, _AnbPositionsLader.ListeDerPositionenFuerDesAdv,
					_AnbPositionsLader.ListeDerPositionenFuerNeuenArtikel);
				_TrageBilderInGeladenenPositionEin();
			}
		}

		private void _UebernehmeDaten(IList<AnbPosition> geladenenPositionenMitAuftrag,
			IList<AnbPosition> geladenenPositionenOhneAuftrag, IList<AnbPosition> geladenenPositionenFuerDesAdv,
			IList<AnbPosition> geladenenPositionenFuerNeuenArtikel)
		{
			_GeladenenPositionenMitAuftrag = geladenenPositionenMitAuftrag;
			_GeladenenPositionenOhneAuftrag = geladenenPositionenOhneAuftrag;
			_GeladenenPositionenFuerDesAdv = geladenenPositionenFuerDesAdv;
			_GeladenenPositionenFuerNeuenArtikel = geladenenPositionenFuerNeuenArtikel;
		}

		private void _TrageBilderInGeladenenPositionEin()
		{
			_TrageBilderInDieListeDerGeladenenPositionenEin(_GeladenenPositionenMitAuftrag);
			_TrageBilderInDieListeDerGeladenenPositionenEin(_GeladenenPositionenOhneAuftrag);
			_TrageBilderInDieListeDerGeladenenPositionenEin(_GeladenenPositionenFuerDesAdv);
			_TrageBilderInDieListeDerGeladenenPositionenEin(_GeladenenPositionenFuerNeuenArtikel);
		}

		private void _TrageBilderInDieListeDerGeladenenPositionenEin(IEnumerable<AnbPosition> positionen)
		{
		}

		private AnbPosition _ErmittleGebuchtePositionFuer(AnbPosition position)
		{
			return _GebuchtePositionen.FirstOrDefault(p => p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus);
		}

		/// <summary>
		/// Reconciles in a fixed order: without order, with order, DesAdv, new article. Each step
		/// sees the order list as the previous step left it, so positions appended earlier take
		/// part in later searches. A load must come first, otherwise nothing changes. Note the
		/// parameter order differs from the three-argument overload.
		/// </summary>
		public void Aktualisiere(IList<AnbPosition> ausgewaehltePositionen, IList<AnbPosition> auftragsPositionen)
		{
			_AusgewaehltePositionen = ausgewaehltePositionen;
			_Auftragspositionen = auftragsPositionen;

			_AktualisiereAnbPositionenOhneAuftrag();
			_AktualisiereAnbPositionenMitAuftrag();
			_AktualisiereAuftragspositionenFuerDesAdv();
			_AktualisiereAuftragspositionenFuerNeuenArtikel();
		}

		/// <summary>
		/// Skipped when nothing was loaded for this kind. Otherwise stale order positions are
		/// removed before the loaded ones are merged in.
		/// </summary>
		private void _AktualisiereAnbPositionenOhneAuftrag()
		{
			if (_GeladenenPositionenOhneAuftrag == null)
				return;

			_EntfernePositionenOhneAuftragDieNichtGeladenWurden();
			_AktualisierePositionenOhneAuftrag();
		}

		private void _EntfernePositionenOhneAuftragDieNichtGeladenWurden()
		{
			var positionenOhneAuftrag = _GebuchtePositionen.Where(p => p.KeyWkop > 0 && p.KeyWpar > 0);
			if (positionenOhneAuftrag == null)
				return;

			var entfernePositionen = positionenOhneAuftrag.ToList();
			foreach (AnbPosition entfernePosition in entfernePositionen)
			{
				_EntfernePositionOhneAuftragFuer(entfernePosition);
			}
		}

		/// <summary>
		/// Example: a booked position with KeyWkop 5, KeyWpar 2, KeyAgru 10 and KeyAaus 1 matches
		/// order positions (BestellNr 100, LfdNr 1) and (100, 2). If the loaded list holds only
		/// LfdNr 1 with those keys, the LfdNr 2 position is removed and the LfdNr 1 position stays.
		/// </summary>
		private void _EntfernePositionOhneAuftragFuer(AnbPosition position)
		{
			var positionsOhneAuftrag = _ErmittlePositionenOhneAuftragFuer(position);
			foreach (AnbPosition ohneAuftrag in positionsOhneAuftrag)
			{
				var positionOhneAuftrag = _ErmittleGeladenePositionOhneAuftragFuer(ohneAuftrag);
				if (positionOhneAuftrag != null)
					continue;

				_EntferneFuer(ohneAuftrag);
			}
		}

		/// <summary>
		/// Finds order positions that share KeyWkop, KeyWpar, KeyAgru and KeyAaus with a booked
		/// position. It returns an empty list when the order list or the position is null. The
		/// ToList snapshot lets _EntferneFuer remove from the order list while the caller iterates.
		/// </summary>
		private IEnumerable<AnbPosition> _ErmittlePositionenOhneAuftragFuer(AnbPosition position)
		{
			if (_Auftragspositionen == null || position == null)
				return new List<AnbPosition>();

			var positionen = _Auftragspositionen.Where(p =>
				p.KeyWkop == position.KeyWkop && p.KeyWpar == position.KeyWpar && p.KeyAgru == position.KeyAgru &&
				p.KeyAaus == position.KeyAaus);
			if (positionen != null)
				return positionen.ToList();

			return new List<AnbPosition>();
		}

		/// <summary>
		/// Stricter than the candidate search: BestellNr and LfdNr must match as well, so an order
		/// position survives only if the loaded data holds that exact position.
		/// </summary>
		private AnbPosition _ErmittleGeladenePositionOhneAuftragFuer(AnbPosition position)
		{
			return _GeladenenPositionenOhneAuftrag.FirstOrDefault(p =>
				p.BestellNr == position.BestellNr && p.LfdNr == position.LfdNr && p.KeyWkop == position.KeyWkop &&
				p.KeyWpar == position.KeyWpar && p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus);
		}

		/// <summary>
		/// A loaded position with no match is appended as the same instance. A match receives the
		/// loaded values and fresh sortiments. Appended positions get no sortiment step here.
		/// </summary>
		private void _AktualisierePositionenOhneAuftrag()
		{
			foreach (AnbPosition geladenePosition in _GeladenenPositionenOhneAuftrag)
			{
				var auftragsPosition = _ErmittleAuftragpositionOhneAuftrag(geladenePosition);
				if (auftragsPosition == null)
					_Auftragspositionen.Add(geladenePosition);
				else
					_AktualisiereAuftragsposition(auftragsPosition, geladenePosition);
			}
		}

		/// <summary>
		/// Searches only among order positions without order, matching BestellNr, LfdNr, KeyWkop,
		/// KeyWpar, KeyFili, Lieferscheinnummer and Wareneingangsdatum. Unlike the removal search,
		/// KeyAgru and KeyAaus are not compared.
		/// </summary>
		private AnbPosition _ErmittleAuftragpositionOhneAuftrag(AnbPosition geladenePosition)
		{
			var positionOhne = _Auftragspositionen.Where(p => p.KeyWkop > 0 && p.KeyWpar > 0);
			if (positionOhne == null)
				return null;

			var positionenOhneAuftrag = positionOhne.ToList();
			return positionenOhneAuftrag.FirstOrDefault(p => p.BestellNr == geladenePosition.BestellNr && p.LfdNr == geladenePosition.LfdNr && p.KeyWkop == geladenePosition.KeyWkop && p.KeyWpar == geladenePosition.KeyWpar && p.KeyFili == geladenePosition.KeyFili && p.Lieferscheinnummer == geladenePosition.Lieferscheinnummer && p.Wareneingangsdatum.Equals(geladenePosition.Wareneingangsdatum));
		}

		private void _AktualisiereAnbPositionenMitAuftrag()
		{
			if (_GeladenenPositionenMitAuftrag == null)
				return;

			_EntfernePositionenMitAuftragDieNichtGeladenWurden();
			_AktualisierePositionenMitAuftrag();
		}

		private void _EntfernePositionenMitAuftragDieNichtGeladenWurden()
		{
			// With order means KeyWkop and KeyWpar are zero while BestellNr and LfdNr are above
			// zero. A booked position with BestellNr zero yields no candidates in this step.
			var positionenMitAuftrag =
				_GebuchtePositionen.Where(p => p.KeyWkop == 0 && p.KeyWpar == 0 && p.BestellNr > 0 && p.LfdNr > 0);
			if (positionenMitAuftrag == null)
				return;

			var entfernePositionen = positionenMitAuftrag.ToList();
			foreach (AnbPosition entfernePosition in entfernePositionen)
			{
				_EntfernePositionMitOffenemAuftragFuer(entfernePosition);
			}
		}

		private void _EntfernePositionMitOffenemAuftragFuer(AnbPosition gebuchtePosition)
		{
			var positionenMitAuftrag = _ErmittlePpositionenMitAuftragFuer(gebuchtePosition);
			foreach (AnbPosition mitAuftrag in positionenMitAuftrag)
			{
				var positionMitAuftrag = _ErmittleGeladenePositionMitOffenemAuftragFuer(mitAuftrag);
				if (positionMitAuftrag != null)
					continue;

				_EntferneFuer(mitAuftrag);
			}
		}

		/// <summary>
		/// Candidates match BestellNr, LfdNr, KeyFili, the article keys and the four delivery
		/// identifiers. KeyWkop and KeyWpar are not compared here, but the counterpart check below
		/// requires them. A candidate whose KeyWkop differs from every loaded position is therefore
		/// removed.
		/// </summary>
		private IEnumerable<AnbPosition> _ErmittlePpositionenMitAuftragFuer(AnbPosition position)
		{
			var positionen = _Auftragspositionen.Where(p =>
				p.BestellNr == position.BestellNr && p.LfdNr == position.LfdNr && p.KeyFili == position.KeyFili &&
				p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus &&
				p.Lieferscheinnummer == position.Lieferscheinnummer && p.Versandnummer == position.Versandnummer &&
				p.Referenznummer == position.Referenznummer && p.Paketnummer == position.Paketnummer);
			if (positionen != null)
				return positionen.ToList();

			return new List<AnbPosition>();
		}

		private AnbPosition _ErmittleGeladenePositionMitOffenemAuftragFuer(AnbPosition suchPosition)
		{
			return _GeladenenPositionenMitAuftrag.FirstOrDefault(p =>
				p.BestellNr == suchPosition.BestellNr && p.LfdNr == suchPosition.LfdNr && p.KeyFili == suchPosition.KeyFili &&
				p.KeyAgru == suchPosition.KeyAgru && p.KeyAaus == suchPosition.KeyAaus && p.KeyWkop == suchPosition.KeyWkop &&
				p.KeyWpar == suchPosition.KeyWpar && p.Lieferscheinnummer == suchPosition.Lieferscheinnummer &&
				p.Versandnummer == suchPosition.Versandnummer && p.Referenznummer == suchPosition.Referenznummer &&
				p.Paketnummer == suchPosition.Paketnummer);
		}

		private void _AktualisierePositionenMitAuftrag()
		{
			foreach (AnbPosition geladenePosition in _GeladenenPositionenMitAuftrag)
			{
				var auftragsPosition = _ErmittleAuftragpositionMitAuftrag(geladenePosition);
				if (auftragsPosition == null)
					_Auftragspositionen.Add(geladenePosition);
				else
					_AktualisiereAuftragsposition(auftragsPosition, geladenePosition);
			}
		}

		/// <summary>
		/// Candidates are order positions with BestellNr and LfdNr above zero. The match compares
		/// the same eleven fields as the counterpart check above.
		/// </summary>
		private AnbPosition _ErmittleAuftragpositionMitAuftrag(AnbPosition suchPosition)
		{
			var positionMit = _Auftragspositionen.Where(p => p.BestellNr > 0 && p.LfdNr > 0);
			if (positionMit == null)
				return null;

			var positionenMitAuftrag = positionMit.ToList();
			return positionenMitAuftrag.FirstOrDefault(p =>
				p.BestellNr == suchPosition.BestellNr && p.LfdNr == suchPosition.LfdNr && p.KeyFili == suchPosition.KeyFili &&
				p.KeyAgru == suchPosition.KeyAgru && p.KeyAaus == suchPosition.KeyAaus &&
				p.Lieferscheinnummer == suchPosition.Lieferscheinnummer && p.KeyWkop == suchPosition.KeyWkop &&
				p.KeyWpar == suchPosition.KeyWpar && p.Versandnummer == suchPosition.Versandnummer &&
				p.Referenznummer == suchPosition.Referenznummer && p.Paketnummer == suchPosition.Paketnummer);
		}

		private void _AktualisiereAuftragspositionenFuerDesAdv()
		{
			if (_GeladenenPositionenFuerDesAdv == null)
				return;

			_EntfernePositionenFuerDesAdvDieNichtGeladenWurden();
			_AktualisierePositionenDesadv();
		}

		private void _EntfernePositionenFuerDesAdvDieNichtGeladenWurden()
		{
			// DesAdv means all four keys are zero, Offen and Menge are zero, and DesAdvMenge is
			// non-zero.
			var positionenFuerDesAdv = _GebuchtePositionen.Where(p =>
				p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 && p.KeyWpar == 0 && p.Offen == 0 && p.Menge == 0 &&
				p.DesAdvMenge != 0);
			if (positionenFuerDesAdv == null)
				return;

			var entfernePositionen = positionenFuerDesAdv.ToList();
			foreach (AnbPosition entfernePosition in entfernePositionen)
			{
				_EntferneFuerDesAdv(entfernePosition);
			}
		}

		private void _EntferneFuerDesAdv(AnbPosition gebuchtePosition)
		{
			var auftragspositionenFuerDesAdv = _ErmittleAuftragspositionenFuerDesAdv(gebuchtePosition);
			foreach (AnbPosition fuerDesAdv in auftragspositionenFuerDesAdv)
			{
				var fuerDesAdvPosition = _ErmittleGeladenePositionenFuerDesAdv(fuerDesAdv);
				if (fuerDesAdvPosition != null)
					continue;

				_EntferneFuer(fuerDesAdv);
			}
		}

		/// <summary>
		/// Besides the delivery identifiers and article keys, the size check runs both ways. Every
		/// candidate size must carry the booked position's first KeyDadk, and every booked size the
		/// candidate's first KeyDadk. Example: booked sizes with KeyDadk 7, 7 and a candidate with
		/// 7 pass; a candidate with 7, 8 fails.
		/// </summary>
		private IEnumerable<AnbPosition> _ErmittleAuftragspositionenFuerDesAdv(AnbPosition gebuchtePosition)
		{
			var auftragspositionenFuerDesAdv = _Auftragspositionen.Where(p => p.BestellNr == 0 && p.LfdNr == 0 &&
			                                                                  p.KeyFili == gebuchtePosition.KeyFili &&
			                                                                  p.Lieferscheinnummer ==
			                                                                  gebuchtePosition.Lieferscheinnummer &&
			                                                                  p.Versandnummer ==
			                                                                  gebuchtePosition.Versandnummer &&
			                                                                  p.Referenznummer ==
			                                                                  gebuchtePosition.Referenznummer &&
			                                                                  p.Paketnummer ==
			                                                                  gebuchtePosition.Paketnummer &&
			                                                                  p.KeyAgru == gebuchtePosition.KeyAgru &&
			                                                                  p.KeyAaus == gebuchtePosition.KeyAaus &&
			                                                                  p.Offen == 0 &&
			                                                                  p.DesAdvMenge != 0 &&
			                                                                  p.Groessen.All(
				                                                                  g => g.KeyDadk == gebuchtePosition.Groessen[0].KeyDadk) &&
			                                                                  gebuchtePosition.Groessen.All(
				                                                                  g => g.KeyDadk == p.Groessen[0].KeyDadk));

			if (auftragspositionenFuerDesAdv != null)
				return auftragspositionenFuerDesAdv.ToList();

			return new List<AnbPosition>();
		}

		/// <summary>
		/// A loaded counterpart needs the same article keys, and all its sizes must sit on the
		/// order position's first KeyDadk. Delivery identifiers are not compared here.
		/// </summary>
		private AnbPosition _ErmittleGeladenePositionenFuerDesAdv(AnbPosition position)
		{
			return _GeladenenPositionenFuerDesAdv.FirstOrDefault(p => p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 &&
			                                                          p.KeyWpar == 0 && p.Offen == 0 && p.Menge == 0 &&
			                                                          p.DesAdvMenge != 0 &&
			                                                          p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus &&
			                                                          p.Groessen.All(g => g.KeyDadk == position.Groessen[0].KeyDadk));
		}

		private void _AktualisierePositionenDesadv()
		{
			foreach (var geladenePosition in _GeladenenPositionenFuerDesAdv)
			{
				var auftragsPosition = _ErmittleAuftragpositionDesAdv(geladenePosition);
				if (auftragsPosition == null)
					_Auftragspositionen.Add(geladenePosition);
				else
					_AktualisiereAuftragsposition(auftragsPosition, geladenePosition);
			}
		}

		/// <summary>
		/// First keeps order DesAdv positions whose sizes all share the loaded position's first
		/// KeyDadk. A match then needs equal delivery identifiers and article keys, plus a size
		/// with that KeyDadk and KeyDadp and with KeyDlst equal to the loaded position's KeyDlst. A
		/// loaded position without sizes leaves groesse null, so nothing passes and it is always
		/// appended.
		/// </summary>
		private AnbPosition _ErmittleAuftragpositionDesAdv(AnbPosition suchPosition)
		{
			var groesse = suchPosition.Groessen.FirstOrDefault();
			var positionDesAdv = _Auftragspositionen.Where(p => p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 &&
			                                                    p.KeyWpar == 0 && p.Offen == 0 && p.Menge == 0 &&
			                                                    p.DesAdvMenge != 0 && p.Groessen.All(x => groesse != null && x.KeyDadk == groesse.KeyDadk));
			if (positionDesAdv == null)
				return null;

			var positionenFuerDesAdv = positionDesAdv.ToList();
			return positionenFuerDesAdv.FirstOrDefault(p => p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 &&
			                                                p.KeyWpar == 0 && p.KeyFili == suchPosition.KeyFili &&
			                                                p.Lieferscheinnummer == suchPosition.Lieferscheinnummer &&
			                                                p.Versandnummer == suchPosition.Versandnummer &&
			                                                p.Referenznummer == suchPosition.Referenznummer &&
			                                                p.Paketnummer == suchPosition.Paketnummer &&
			                                                p.KeyAgru == suchPosition.KeyAgru &&
			                                                p.KeyAaus == suchPosition.KeyAaus &&
			                                                p.Groessen.Any(
				                                                x => groesse != null && x.KeyDlst == suchPosition.KeyDlst &&
				                                                     x.KeyDadk == suchPosition.Groessen[0].KeyDadk &&
				                                                     x.KeyDadp == groesse.KeyDadp &&
				                                                     x.KeyDadp == suchPosition.Groessen[0].KeyDadp));
		}

		private void _AktualisiereAuftragspositionenFuerNeuenArtikel()
		{
			if (_GeladenenPositionenFuerNeuenArtikel == null)
				return;

			_EntfernePositionenFuerNeueArtikelDieNichtGeladenWurden();
			_AktualisierePositionenFuerNeuenArtikel();
		}

		private void _EntfernePositionenFuerNeueArtikelDieNichtGeladenWurden()
		{
			// New article uses the same zero conditions as DesAdv, but DesAdvMenge is zero as
			// well.
			var positionenFuerNeueArtikel = _GebuchtePositionen.Where(p =>
				p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 && p.KeyWpar == 0 && p.Offen == 0 && p.Menge == 0 &&
				p.DesAdvMenge == 0);
			if (positionenFuerNeueArtikel == null)
				return;

			var entfernePositionen = positionenFuerNeueArtikel.ToList();
			foreach (AnbPosition entfernePosition in entfernePositionen)
			{
				_EntfernePositionFuerNeuenArtikel(entfernePosition);
			}
		}

		private void _EntfernePositionFuerNeuenArtikel(AnbPosition position)
		{
			var positionenFuerNeuenArtikel = _ErmittlePositionenFuerNeuenArtikel(position);
			foreach (AnbPosition fuerNeuenArtikel in positionenFuerNeuenArtikel)
			{
				var fuerNeuenAuftrag = _ErmittleGeladenePositionFuerNeuenAuftrag(fuerNeuenArtikel);
				if (fuerNeuenAuftrag != null)
					continue;

				_EntferneFuer(fuerNeuenArtikel);
			}
		}

		/// <summary>
		/// Candidates are order positions with zero BestellNr, LfdNr, KeyWkop and KeyWpar and the
		/// same article keys. Offen, Menge and DesAdvMenge are not checked, so DesAdv order
		/// positions of that article also qualify.
		/// </summary>
		private IEnumerable<AnbPosition> _ErmittlePositionenFuerNeuenArtikel(AnbPosition position)
		{
			var positionenFuerNeuenArtikel = _Auftragspositionen.Where(p => p.BestellNr == 0 && p.LfdNr == 0 &&
			                                                                p.KeyWkop == 0 && p.KeyWpar == 0 &&
			                                                                p.KeyAgru == position.KeyAgru &&
			                                                                p.KeyAaus == position.KeyAaus);
			if (positionenFuerNeuenArtikel != null)
				return positionenFuerNeuenArtikel.ToList();

			return new List<AnbPosition>();
		}

		/// <summary>
		/// A candidate is kept whenever any loaded new-article position has the same KeyAgru and
		/// KeyAaus; no other field counts.
		/// </summary>
		private AnbPosition _ErmittleGeladenePositionFuerNeuenAuftrag(AnbPosition position)
		{
			return _GeladenenPositionenFuerNeuenArtikel.FirstOrDefault(p =>
				p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus);
		}

		private void _AktualisierePositionenFuerNeuenArtikel()
		{
			foreach (AnbPosition geladenePosition in _GeladenenPositionenFuerNeuenArtikel)
			{
				var auftragsPosition = _ErmittleAuftragpositionNeuenArtikel(geladenePosition);
				if (auftragsPosition == null)
					_Auftragspositionen.Add(geladenePosition);
				else
					_AktualisiereAuftragsposition(auftragsPosition, geladenePosition);
			}
		}

		/// <summary>
		/// Narrows by article keys only, then by BestellNr, LfdNr and KeyFili. Zero keys are not
		/// required, so any order position of the article with those equal values can match.
		/// </summary>
		private AnbPosition _ErmittleAuftragpositionNeuenArtikel(AnbPosition geladenePosition)
		{
			var positionenFuerNeuenArtikel =
				_Auftragspositionen.Where(p => p.KeyAgru == geladenePosition.KeyAgru && p.KeyAaus == geladenePosition.KeyAaus);
			if (positionenFuerNeuenArtikel == null)
				return null;

			var positionenFuerDNeuArtikelListe = positionenFuerNeuenArtikel.ToList();
			return positionenFuerDNeuArtikelListe.FirstOrDefault(p =>
				p.BestellNr == geladenePosition.BestellNr && p.LfdNr == geladenePosition.LfdNr && p.KeyFili == geladenePosition.KeyFili);
		}

		/// <summary>
		/// Removes from both the order and the selection list, so a removed position cannot stay
		/// selected. An entry absent from either list leaves that list unchanged.
		/// </summary>
		private void _EntferneFuer(AnbPosition auftragsposition)
		{
			_Auftragspositionen.Remove(auftragsposition);
			_AusgewaehltePositionen.Remove(auftragsposition);
		}

		/// <summary>
		/// Copies the loaded values into the existing instance, so its identity in the caller's
		/// lists is kept, then recomputes its sortiments.
		/// </summary>
		private void _AktualisiereAuftragsposition(AnbPosition auftragsposition, AnbPosition position)
		{
			auftragsposition.AktualisiereAus(position);
			_AktialisiereSortimenteFuer(auftragsposition);
		}

		private void _AktialisiereSortimenteFuer(AnbPosition auftragsposition)
		{
			// Clearing first means a field the ermittler leaves unset ends up null instead of
			// keeping its old value. The change notifications tell listeners that the old values
			// are gone.
			_SetzeSortimenteZurueck(auftragsposition);
			_AnbPositionSortimentErmittler.TrageSortimenteFuerEin(auftragsposition);
		}

		private void _SetzeSortimenteZurueck(AnbPosition auftragsposition)
		{
			auftragsposition.SortimentGd = null;
			auftragsposition.SortimentDesAdv = null;
			auftragsposition.KundenAnzeigeText = null;

			auftragsposition.OnPropertyChanged(() => auftragsposition.SortimentGd);
			auftragsposition.OnPropertyChanged(() => auftragsposition.SortimentDesAdv);
			auftragsposition.OnPropertyChanged(() => auftragsposition.KundenAnzeigeText);
		}

		/// <summary>
		/// Resets all state, keeps the sucher's updatable subset of the given positions as the
		/// booked reference, and returns search parameters built from it. The removal steps of the
		/// three-argument Aktualisiere compare against this reference, so this call must come
		/// first.
		/// </summary>
		public AnbPositionSuchParameter ErstelleAnbPositionSuchParameterFuer(IList<AnbPosition> positionen)
		{
			_Initialisiere();
			_GebuchtePositionen = _AnbPositionenSucher.ErmittleAktualisierbarePositionen(positionen);
			return _AnbPositionenSucher.Erstelle(_GebuchtePositionen);
		}

		/// <summary>
		/// Takes lists that were loaded elsewhere instead of using the loader, and leaves Fehler
		/// untouched. A null list inside geladenePositionsListen skips its kind. The removal steps
		/// read the booked reference set by ErstelleAnbPositionSuchParameterFuer or by an earlier
		/// load.
		/// </summary>
		public void Aktualisiere(IList<AnbPosition> auftragsPositionen, IList<AnbPosition> ausgewaehltePositionen,
			WinWa.Artikelverwaltung.AnbPositionsListen geladenePositionsListen)
		{
			_Auftragspositionen = auftragsPositionen;
			_AusgewaehltePositionen = ausgewaehltePositionen;

			_UebernehmeDaten(geladenePositionsListen.PositionenMitAuftrag,
				geladenePositionsListen.PositionenOhneAuftrag, geladenePositionsListen.PositionenFuerDesAdv,
				geladenePositionsListen.PositionenFuerNeuenArtikel);
			_TrageBilderInGeladenenPositionEin();

			_AktualisiereAnbPositionenOhneAuftrag();
			_AktualisiereAnbPositionenMitAuftrag();
			_AktualisiereAuftragspositionenFuerDesAdv();
			_AktualisiereAuftragspositionenFuerNeuenArtikel();
		}
	}
}
