/*
 * Reconciles a negative dispo booking whose sizes may be split freely across suppliers against the
 * open dispos. _GleicheBuchungAb first clears the per-run lists and drops booking positions whose
 * PosRef has no open dispo. It then handles each remaining position in turn. If the position's
 * open dispos span more than one supplier, it is set aside as not cancellable. Otherwise it is
 * cancelled against one matching dispo, or its quantity is split across open dispos ordered by
 * open quantity. Each cancelled piece becomes a new entry in _AbgleichsPositionen, while position
 * and open-dispo quantities are reduced in place, and the set-aside positions go with their open
 * dispos to the supplier-details builder to fill BestellungDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
	public class AbgleicherFuerFreieEinteilung : BuchungsAbgleicherBasis
	{
		private readonly IFreieEinteilungsgroessePruefer _FreieEinteilungsgroessePruefer;
		/// <summary>
		/// Open dispos of positions whose size occurs at more than one supplier; in this class it
		/// is only checked for being non-empty before the details list is built.
		/// </summary>
		protected IList<OffeneDispos> _OffeneDisposBeiDenLieferanten;
		/// <summary>
		/// Positions set aside because their size occurs at several suppliers; these are neither
		/// cancelled nor split.
		/// </summary>
		protected IList<BuchungDispoMinusPosition> _NichtStornierbarGroessen;

		/// <summary>
		/// Default wiring with the concrete factory, size checker and the free-allocation variant
		/// of the supplier-details builder.
		/// </summary>
		public AbgleicherFuerFreieEinteilung() : this(new BuchungDispoMinusFabrik(), new FreieEinteilungsgroessePruefer(), new LieferantenDetailsErstellerFuerFreieEinteilung())
		{
		}

		public AbgleicherFuerFreieEinteilung(IBuchungDispoMinusFabrik buchungDispoMinusFabrik, IFreieEinteilungsgroessePruefer freieEinteilungsgroessePruefer, ILieferantenDetailsErsteller lieferantenDetailsErsteller)
			: base(buchungDispoMinusFabrik, lieferantenDetailsErsteller)
		{
			_FreieEinteilungsgroessePruefer = freieEinteilungsgroessePruefer;
			_OffeneDisposBeiDenLieferanten = new List<OffeneDispos>();
			_NichtStornierbarGroessen = new List<BuchungDispoMinusPosition>();
		}

		protected override IList<BuchungDispoMinusPosition> _GleicheBuchungAb()
		{
			// The lists are instance state, so they are emptied before each run; removing
			// positions without any open dispo must come first so only positions with something to
			// cancel reach matching.
			_Initialisiere();
			_EntfernePositionenOhneOffeneDispos();

			// If every position was removed, _AbgleichsPositionen is returned without matching and
			// BestellungDetails is left as it was.
			if (_Buchung.Positionen.Count == 0)
			{
				return _AbgleichsPositionen;
			}

			_GleichePositionenAb();

			return _AbgleichsPositionen;
		}

		private void _Initialisiere()
		{
			_OffeneDisposBeiDenLieferanten.Clear();
			_NichtStornierbarGroessen.Clear();
		}

		private void _GleichePositionenAb()
		{
			_AktualisiereBuchung();
			// Details are only built when at least one position had its size at several suppliers.
			if (_OffeneDisposBeiDenLieferanten.Count > 0)
			{
				_ErstelleBestellDetailsListe();
			}
		}

		private void _ErstelleBestellDetailsListe()
		{
			BestellungDetails = _LieferantenDetailsErsteller.ErstelleListeFuer(_NichtStornierbarGroessen, _ErmittleOffeneDisposFuerNichtStornierbareGroessen());
		}

		private IList<OffeneDispos> _ErmittleOffeneDisposFuerNichtStornierbareGroessen()
		{
			// Filters _OffeneDispos, not _OffeneDisposBeiDenLieferanten, keeping each open dispo
			// whose bpag_pos_ref equals the PosRef of a set-aside position.
			return _OffeneDispos.Where(_IstDieDispoInBuchungsPositionenVorhanden).ToList();
		}

		private bool _IstDieDispoInBuchungsPositionenVorhanden(OffeneDispos offeneDispos)
		{
			return _NichtStornierbarGroessen.FirstOrDefault(x => x.PosRef == offeneDispos.bpag_pos_ref) != null;
		}

		private void _AktualisiereBuchung()
		{
			// The Where predicate has a side effect: checking a position also records it in the
			// set-aside lists when it spans several suppliers, so only the other positions are
			// matched.
			foreach (var pos in _Buchung.Positionen.Where(pos => !_GibtEsDieseGroesseBeiDenVerschiedenenLieferanten(pos)))
			{
				_GleicheDispoMinusMengeAb(pos);
			}
		}

		private bool _GibtEsDieseGroesseBeiDenVerschiedenenLieferanten(BuchungDispoMinusPosition position)
		{
			var offeneDisposVonVerschiedenenLieferanten = _FreieEinteilungsgroessePruefer.ErstelleListeOffenerDisposUndGruppiertNachLieferanten(position, _OffeneDispos);

			// A null result or a single supplier group lets the position be cancelled normally;
			// two or more groups set it aside.
			if (offeneDisposVonVerschiedenenLieferanten != null && offeneDisposVonVerschiedenenLieferanten.Count > 1)
			{
				_TrageNichtStornierbareDispoMinusPositionUndLieferantenInDieListenEin(position, offeneDisposVonVerschiedenenLieferanten);
			}

			return offeneDisposVonVerschiedenenLieferanten != null && offeneDisposVonVerschiedenenLieferanten.Count > 1;
		}

		private void _TrageNichtStornierbareDispoMinusPositionUndLieferantenInDieListenEin(BuchungDispoMinusPosition position, IEnumerable<OffeneDispos> liste)
		{
			_NichtStornierbarGroessen.Add(position);
			foreach (var offene in liste)
			{
				_OffeneDisposBeiDenLieferanten.Add(offene);
			}
		}

		private void _GleicheDispoMinusMengeAb(BuchungDispoMinusPosition pos)
		{
			// A direct match cancels the whole position against one dispo; only without one is the
			// quantity split across several dispos.
			if (_WurdeEinePassendeDispoZurPositionGefundenUndStorniert(pos))
			{
				return;
			}

			_VerteileDispoMinusMengeAufDieAuftraege(pos);
		}

		private void _VerteileDispoMinusMengeAufDieAuftraege(BuchungDispoMinusPosition pos)
		{
			// The quantity before splitting is kept for the message: 5 wanted with only 3
			// available leaves Menge 2 and yields the partial text "nur 3 statt 5".
			int altMenge = pos.Menge;
			_VerteileMenge(pos);
			_ErzeugeMeldung(pos.PosRef, altMenge, pos.Menge);
		}

		private void _ErzeugeMeldung(byte posRef, int altMenge, int neuMenge)
		{
			// An unchanged quantity means nothing could be cancelled; a remaining quantity of zero
			// produces no message.
			if (neuMenge == altMenge)
			{
				Meldungen.Add($"Für die Filiale {_OffeneDispos[0].fili_kurz} konnten nicht alle Dispositionen storniert werden, da nicht genug offene Dispos vorhanden sind.");
				return;
			}

			if ((neuMenge > 0) && (neuMenge < altMenge))
			{
				_ErstelleMeldungBeiDerTeilweisenStornierung(posRef, altMenge, neuMenge);
			}
		}

		private void _ErstelleMeldungBeiDerTeilweisenStornierung(byte posRef, int altMenge, int neuMenge)
		{
			// The size shown comes from the first open dispo with this PosRef, or is left blank if
			// there is none.
			var offeneDispo = _OffeneDispos.FirstOrDefault(o => o.bpag_pos_ref == posRef);
			Meldungen.Add($"Für Filiale {_OffeneDispos[0].fili_kurz} konnten in Grösse {(offeneDispo != null ? offeneDispo.grps_groesse : "")} nur {altMenge - neuMenge} statt {altMenge} Dispositionen storniert werden.");
		}

		private bool _WurdeEinePassendeDispoZurPositionGefundenUndStorniert(BuchungDispoMinusPosition pos)
		{
			var gefundeneOffeneDispo = _FindePassendeOffeneDispoZurPosition(pos);
			if (gefundeneOffeneDispo == null)
			{
				return false;
			}

			_StornierePosition(pos, gefundeneOffeneDispo);
			return true;
		}

		/// <summary>
		/// The position keeps its full Menge here: the dispo's bpag_menge is reduced by its
		/// absolute value, and the new entry carries the position's own quantity, order number and
		/// running number.
		/// </summary>
		private void _StornierePosition(BuchungDispoMinusPosition position, OffeneDispos offeneDispo)
		{
			_TrageBestellNummerEinUndZieheDieMengeAb(offeneDispo, position);
			_ErstelleNeuePositionUndFuegeSieZuAbgleichsListeHinzu(position.PosRef, position.Menge, position.Bestellnummer, position.LaufendeNummer, position.Referenz);
		}

		private void _VerteileMenge(BuchungDispoMinusPosition pos)
		{
			var listeDerOffenenDispos = _ErstelleListeOffenerDisposUndSortiertNachOffenerMenge(pos);

			foreach (var offPos in listeDerOffenenDispos)
			{
				_VerteileMengeAufOffeneDispo(pos, offPos);
				// Stops as soon as the position's quantity reaches zero; the remaining dispos stay
				// untouched.
				if (_IstMengeAusgeglichen(pos))
				{
					return;
				}
			}
		}

		private IEnumerable<OffeneDispos> _ErstelleListeOffenerDisposUndSortiertNachOffenerMenge(BuchungDispoMinusPosition pos)
		{
			// Only dispos of the same PosRef with open quantity above zero are used.
			// OrderByDescending replaces Status as the primary key, and since LINQ ordering is
			// stable, dispos with equal open quantity stay in Status order. ToList fixes the
			// candidates before their bpag_menge is changed.
			return _OffeneDispos.Where(op => op.bpag_pos_ref == pos.PosRef && _ErmittleMengeDerOffenenDispo(op) > 0)
							.OrderBy(op => op.Status)
							.Select(op => op)
							.OrderByDescending(op => op.bpag_menge - op.bpag_eing_menge)
							.ToList();
		}

		private static bool _IstMengeAusgeglichen(BuchungDispoMinusPosition pos)
		{
			return pos.Menge == 0;
		}

		private void _VerteileMengeAufOffeneDispo(BuchungDispoMinusPosition pos, OffeneDispos offPos)
		{
			var offeneDispo = _ErmittleOriginalOffeneDispo(offPos);
			_ErstelleNeueDispoMinusPosition(offeneDispo, pos);
		}

		private void _ErstelleNeueDispoMinusPosition(OffeneDispos offeneDispo, IBuchungDispoMinusPosition altPos)
		{
			int stornoMenge = _ErmittleStornoMenge(offeneDispo, altPos);
			_UebernehmeStornoMenge(offeneDispo, altPos, stornoMenge);
			_ErstelleNeuePositionUndFuegeSieZuAbgleichsListeHinzu(altPos.PosRef, stornoMenge, offeneDispo.bpag_bestnr, offeneDispo.bpag_lfd_nr, altPos.Referenz);
		}

		private void _ErstelleNeuePositionUndFuegeSieZuAbgleichsListeHinzu(byte posRef, int menge, int bestellnummer, int laufendeNummer, string referenz)
		{
			_AbgleichsPositionen.Add(_ErzeugeNeuePosition(posRef, menge, bestellnummer, laufendeNummer, referenz));
		}

		private static void _UebernehmeStornoMenge(OffeneDispos offeneDispo, IBuchungDispoMinusPosition altPos, int stornoMenge)
		{
			altPos.Menge -= stornoMenge;
			offeneDispo.bpag_menge -= stornoMenge;
		}

		/// <summary>
		/// Takes the smaller of the dispo's open quantity and the remaining position quantity. For
		/// example, open 3 and Menge 5 gives 3, leaving Menge 2, and a next dispo with open 4 then
		/// gives 2, which balances the position.
		/// </summary>
		private int _ErmittleStornoMenge(OffeneDispos offeneDispo, IBuchungDispoMinusPosition altPos)
		{
			var mengeDerOffenenDispo = _ErmittleMengeDerOffenenDispo(offeneDispo);
			return (mengeDerOffenenDispo >= altPos.Menge) ? altPos.Menge : (int) mengeDerOffenenDispo;
		}

		private OffeneDispos _ErmittleOriginalOffeneDispo(OffeneDispos pos)
		{
			// Looks the candidate up by its index in _OffeneDispos and returns the element stored
			// there.
			var index = _OffeneDispos.IndexOf(pos);
			return _OffeneDispos[index];
		}

		private static void _TrageBestellNummerEinUndZieheDieMengeAb(OffeneDispos offeneDispo, BuchungDispoMinusPosition position)
		{
			position.Bestellnummer = offeneDispo.bpag_bestnr;
			position.LaufendeNummer = offeneDispo.bpag_lfd_nr;
			offeneDispo.bpag_menge -= Math.Abs(position.Menge);
		}

		private void _EntfernePositionenOhneOffeneDispos()
		{
			// Iterates over a copy because _EntfernePosition removes from _Buchung.Positionen,
			// which would break enumerating that list directly.
			var positionen = new List<BuchungDispoMinusPosition>(_Buchung.Positionen);
			positionen.ForEach(_EnfernePositionOhneOffeneDispo);
		}

		private void _EnfernePositionOhneOffeneDispo(BuchungDispoMinusPosition pos)
		{
			var hatOffeneDispos = _OffeneDispos.Any(b => b.bpag_pos_ref == pos.PosRef);
			if (!hatOffeneDispos)
			{
				_EntfernePosition(pos);
			}
		}

		private void _EntfernePosition(BuchungDispoMinusPosition pos)
		{
			_Buchung.Positionen.Remove(pos);
			// One message is added per removed position, with the branch name taken from the first
			// open dispo.
			Meldungen.Add($"Für die Filiale {_OffeneDispos[0].fili_kurz} konnten nicht alle Dispositionen storniert werden, da nicht genug offene Dispos vorhanden sind.");
		}


	}
}
