/*
 * Reconciles an assortment booking by handing the position work to an
 * IBestellpositionenAktualisierer. _GleicheBuchungAb first reduces _OffeneDispos to one entry per
 * order number and running number. It then passes the booking, these entries and all open dispos
 * to the updater, and copies the updater's positions, messages and assortment data into this
 * instance. BestellungDetails is built only when the updater returned no position, either from all
 * assortments or from the one the updater reports.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
	public class AbgleicherFuerSortiment : BuchungsAbgleicherBasis
	{
		private readonly IBestellpositionenAktualisierer _BestellpositionenAktualisierer;
		protected int _FsAnzahl;
        protected IList<OffeneDispos> _OffeneBestellungen { get; set; }

        public AbgleicherFuerSortiment() : this(new BuchungDispoMinusFabrik(), new LieferantenDetailsErsteller(), new BestellpositionenAktualisierer())
		{
		}

		public AbgleicherFuerSortiment(IBuchungDispoMinusFabrik buchungDispoMinusFabrik, ILieferantenDetailsErsteller lieferantenDetailsErsteller, IBestellpositionenAktualisierer bestellpositionenAktualisierer)
			: base(buchungDispoMinusFabrik, lieferantenDetailsErsteller)
		{
			_BestellpositionenAktualisierer = bestellpositionenAktualisierer;
		}

		protected override IList<BuchungDispoMinusPosition> _GleicheBuchungAb()
		{
			_AktualisiereBuchung();
			return _AbgleichsPositionen;
		}

		private void _AktualisiereBuchung()
		{
			_ErmittleOffeneBestellungen();
			_AktualisierePositionen();
			
			// An empty result means nothing could be cancelled directly, so supplier details are
			// built instead.
			if (_AbgleichsPositionen.Count == 0)
			{
				_ErstelleBestellDetailsListe();
			}
		}

		private void _ErstelleBestellDetailsListe()
		{
			// Dispos of all assortments are used when the updater reports neither an assortment
			// name nor a number; otherwise only those matching that name and number are used.
			var offeneDisposMitInformationenUeberSortiment = _IstSortimentMehrfachVorhanden()? _ErstelleOffeneDisposFuerAlleSortimente() : _ErstelleOffeneDisposFuerEinSortiment();
			// Details are only set when there are open dispos at all.
			if (_OffeneDispos.Count > 0)
			{
				BestellungDetails = _LieferantenDetailsErsteller.ErstelleListeFuer(offeneDisposMitInformationenUeberSortiment, _OffeneDispos);
			}
		}

		private IList<OffeneDispos> _ErstelleOffeneDisposFuerEinSortiment()
		{
			return _OffeneDispos.Where(op => op.bafs_fs_name == _BestellpositionenAktualisierer.SortimentsnameDerBeiMehrerenLieferantenVorkommt && op.bafs_fs_nr == _BestellpositionenAktualisierer.SortimentsnummerDieBeiMehrerenLieferantenVorkommt)
				.OrderBy(op => op.bpag_bestnr)
				.ThenByDescending(_BerechneMaxStornierbarFuerEinePosRef)
				.GroupBy(op => new KeyValuePair<int, short>(op.bpag_bestnr, op.bpag_lfd_nr))
				.Select(x => x.First()).ToList();
		}

		private bool _IstSortimentMehrfachVorhanden()
		{
			return string.IsNullOrEmpty(_BestellpositionenAktualisierer.SortimentsnameDerBeiMehrerenLieferantenVorkommt) && _BestellpositionenAktualisierer.SortimentsnummerDieBeiMehrerenLieferantenVorkommt == 0;
		}

		private List<OffeneDispos> _ErstelleOffeneDisposFuerAlleSortimente()
		{
			return _OffeneDispos
				.OrderBy(op => op.bpag_bestnr)
				.ThenByDescending(_BerechneMaxStornierbarFuerEinePosRef)
				.GroupBy(op => new KeyValuePair<int, short>(op.bpag_bestnr, op.bpag_lfd_nr))
				.Select(x => x.First()).ToList();
		}

		/// <summary>
		/// Gives the whole assortment units still open: (bpag_menge minus bpag_eing_menge) divided
		/// by bafs_menge. For example, 10 ordered, 3 received and 3 per unit gives 2, while a null
		/// or zero bafs_menge gives 0 instead of dividing.
		/// </summary>
		private int _BerechneMaxStornierbarFuerEinePosRef(OffeneDispos op)
		{
			return (op.bafs_menge == 0 || op.bafs_menge == null) ? 0 : (int)((op.bpag_menge - op.bpag_eing_menge) / op.bafs_menge);
		}

		private void _AktualisierePositionen()
		{
			var positionen = _BestellpositionenAktualisierer.Aktualisiere(_Buchung, _OffeneBestellungen, _OffeneDispos);
			_UebernehmeDatenVonAktualisierer(positionen);
		}

		private void _UebernehmeDatenVonAktualisierer(IEnumerable<BuchungDispoMinusPosition> positionen)
		{
			_UebernehmeBuchungsDaten();
			_UebernehmeAbgleichpositionen(positionen);
			_UebernehmeMeldungen(_BestellpositionenAktualisierer.Meldungen);
		}

		private void _UebernehmeBuchungsDaten()
		{
			// Assortment data is copied from the working booking only if the original lacks either
			// a name or a positive number.
			if (!string.IsNullOrEmpty(_OriginalBuchung.FsName) && _OriginalBuchung.FsNummer > 0)
			{
				return;
			}
			_OriginalBuchung.FsName = _Buchung.FsName;
			_OriginalBuchung.FsNummer = _Buchung.FsNummer;
			_OriginalBuchung.FsEan = _Buchung.FsEan;
			_OriginalBuchung.FsAnzahl = _Buchung.FsAnzahl;
		}

		private void _UebernehmeMeldungen(IEnumerable<string> meldungen)
		{
			foreach (var verschiedeneSortimente in meldungen)
			{
				Meldungen.Add(verschiedeneSortimente);
			}
		}

		private void _UebernehmeAbgleichpositionen(IEnumerable<BuchungDispoMinusPosition> positionen)
		{
			foreach (var pos in positionen)
			{
				_AbgleichsPositionen.Add(pos);
			}
		}

		protected virtual void _ErmittleOffeneBestellungen()
		{
			// Sorted by order number and then by stornable units descending. Grouping on the
			// (bpag_bestnr, bpag_lfd_nr) pair keeps source order within each group, so First picks
			// the dispo with the most stornable units for that order line. The method is virtual
			// so a subclass can choose the order lines differently.
			_OffeneBestellungen = _OffeneDispos.OrderBy(op => op.bpag_bestnr)
				.ThenByDescending(_BerechneMaxStornierbarFuerEinePosRef)
				.GroupBy(op => new KeyValuePair<int, short>(op.bpag_bestnr, op.bpag_lfd_nr))
				.Select(x => x.First()).ToList();
		}
	}
}
