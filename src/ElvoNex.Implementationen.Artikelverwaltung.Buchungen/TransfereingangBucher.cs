/*
 * Books incoming transfers, transfer cancellations and transfer returns, starting from a list of
 * transfer positions or from a document number. Each public list entry first turns a null or empty
 * list into an empty result without calling any service. Otherwise it asks the Lsbp service for
 * the matching shipping or receiving delivery note lines, checks their quantities, and hands them
 * to the booking service or the canceller. Errors from each step are collected in one
 * FehlerObjekt, and an error in a first step skips its follow-up step. Results are always built
 * fresh and only their Fehler is filled, so TrfsPositionen stays an empty collection.
 */
#region

using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Implementationen;

#endregion

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen {
    public class TransfereingangBucher : ITransfereingangBucher
    {
        private readonly ITransfereingangService _TransfereingangService;
        private readonly ITransfereingangStornierer _Stornierer;
        private readonly ILsbpService _LsbpService;
        /// <summary>
        /// The parameterless constructor wires the default implementations, and the other one takes
        /// the three collaborators from outside. No argument is checked for null, so a null
        /// collaborator fails only when a method first calls it.
        /// </summary>
        public TransfereingangBucher() : this(new LsbpImplementation(), new TransfereingangImplementation(), new TransfereingangStornierer())
        {
        }

        public TransfereingangBucher(ILsbpService lsbpService, ITransfereingangService transfereingangService, ITransfereingangStornierer stornierer)
        {
            _LsbpService = lsbpService;
            _TransfereingangService = transfereingangService;
            _Stornierer = stornierer;
        }

        /// <summary>
        /// Entry for booking receipts. A null or empty list returns an empty result and touches no
        /// service.
        /// </summary>
        public TransfereingangBuchungsergebnis BucheTransfers(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            if (_SindDieTransfereingaengeGueltig(positionen))
            {
                return _BucheTransfers(serverParameter, positionen, buchungsEinstellungen);
            }
            return _ErstelleNeuesTransfereingangBuchungsergebnis();
        }

        private TransfereingangBuchungsergebnis _BucheTransfers(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            TransfereingangBuchungsergebnis transfereingangBuchungsergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
            transfereingangBuchungsergebnis.Fehler = _BucheTransfereingaenge(serverParameter, positionen, buchungsEinstellungen);
            return transfereingangBuchungsergebnis;
        }

        /// <summary>
        /// Loads the shipping lines for the given positions. If none of them has an open quantity
        /// above zero, nothing is booked and an empty error object is returned, which looks the
        /// same to the caller as an error-free booking.
        /// </summary>
        private FehlerObjekt _BucheTransfereingaenge(ServerParameter serverParameter, IList<TrfsPosition> transfereingangspositionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var versandpositionen = _LsbpService.HoleVersandPositionenFuer(serverParameter, transfereingangspositionen);

            if (!_HabenDieLieferscheineOffeneMengen(versandpositionen))
                return new FehlerObjekt();

            var fehlerObjekt = _TransfereingangService.BucheTransfereingangFuer(serverParameter, versandpositionen, buchungsEinstellungen);
            // Returning on a booking error means the open-shipping cancellation below runs only
            // after a booking without errors.
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            // With DifferenzenEinstellung 0 the booking is the only step. Any other value, such as
            // 1 or 2, also cancels the remaining open shipping on the same lines, and those errors
            // are appended to the booking's errors.
            if (buchungsEinstellungen.DifferenzenEinstellung == 0)
                return fehlerObjekt;

            fehlerObjekt.AddRange(_Stornierer.StorniereOffnenVersand(serverParameter, versandpositionen, buchungsEinstellungen));
            return fehlerObjekt;
        }

        /// <summary>
        /// Entry for cancellations. The list is checked here, and checked again after the status
        /// filter, because the filter can leave nothing.
        /// </summary>
        public TransfereingangBuchungsergebnis BucheTransferStornos(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen, TrfsStornoTypEnum stornoTyp)
        {
            if (_SindDieTransfereingaengeGueltig(positionen))
            {
                return _BucheTransferStornos(serverParameter, positionen, buchungsEinstellungen, stornoTyp);
            }
            return _ErstelleNeuesTransfereingangBuchungsergebnis();
        }
        private TransfereingangBuchungsergebnis _BucheTransferStornos(ServerParameter serverParameter, IEnumerable<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen, TrfsStornoTypEnum stornoTyp)
        {
            var passendePositionen = _ErmittlePassendenTransfereingaengenAus(stornoTyp, positionen);
            if (stornoTyp == TrfsStornoTypEnum.nur_Empfang)
                return _StorniereEmpfang(serverParameter, passendePositionen, buchungsEinstellungen);
            return _StorniereVersand(serverParameter, passendePositionen, buchungsEinstellungen);
        }

        /// <summary>
        /// Picks the positions that the cancel type applies to: nur_Empfang keeps Eingebucht and
        /// Zwischengebucht, and every other type keeps only Gedruckt. For example, statuses
        /// [Gedruckt, Eingebucht, Zwischengebucht] give two positions for nur_Empfang and one for
        /// any other type.
        /// </summary>
        private IList<TrfsPosition> _ErmittlePassendenTransfereingaengenAus(TrfsStornoTypEnum stornoTyp, IEnumerable<TrfsPosition> transfereingangspositionen)
        {
            if (stornoTyp == TrfsStornoTypEnum.nur_Empfang)
                return transfereingangspositionen.Where(p => p.StatusTransfer == StatusTransfer.Eingebucht ||
                                                             p.StatusTransfer == StatusTransfer.Zwischengebucht)
                    .ToList();
            return transfereingangspositionen.Where(p => p.StatusTransfer == StatusTransfer.Gedruckt)
                .ToList();
        }

        private TransfereingangBuchungsergebnis _StorniereVersand(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // This second emptiness check catches a status filter that removed every position, and
            // then returns an empty result.
            if (_SindDieTransfereingaengeGueltig(positionen))
            {
                return _StorniereVersandFuer(serverParameter, positionen, buchungsEinstellungen);
            }
            return _ErstelleNeuesTransfereingangBuchungsergebnis();
        }

        private TransfereingangBuchungsergebnis _StorniereVersandFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            TransfereingangBuchungsergebnis transfereingangBuchungsergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
            transfereingangBuchungsergebnis.Fehler = _BucheVerandsstornosFuer(serverParameter, positionen, buchungsEinstellungen);
            return transfereingangBuchungsergebnis;
        }

        private FehlerObjekt _BucheVerandsstornosFuer(ServerParameter serverParameter, IList<TrfsPosition> transfereingangspositionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var versandpositionen = _LsbpService.HoleVersandPositionenFuer(serverParameter, transfereingangspositionen);

            // Same gate as in booking: at least one shipping line must still have an open quantity
            // above zero.
            if (!_HabenDieLieferscheineOffeneMengen(versandpositionen))
                return new FehlerObjekt();

            var fehlerObjekt = _Stornierer.StorniereVersandAlsBestand(serverParameter, versandpositionen, buchungsEinstellungen);

            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            // Unlike receipt booking, where any nonzero value triggers it, the follow-up
            // cancellation of open shipping runs here only for DifferenzenEinstellung 2.
            if (buchungsEinstellungen.DifferenzenEinstellung == 2)
            {
                fehlerObjekt.AddRange(_Stornierer.StorniereOffnenVersand(serverParameter, versandpositionen, buchungsEinstellungen));
            }

            return fehlerObjekt;
        }

        private TransfereingangBuchungsergebnis _StorniereEmpfang(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            if (_SindDieTransfereingaengeGueltig(positionen))
            {
                return _StorniereEmpfangFuer(serverParameter, positionen, buchungsEinstellungen);
            }
            return _ErstelleNeuesTransfereingangBuchungsergebnis();
        }

        private TransfereingangBuchungsergebnis _StorniereEmpfangFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            TransfereingangBuchungsergebnis transfereingangBuchungsergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
            transfereingangBuchungsergebnis.Fehler = _BucheEmpfangstornosFuer(serverParameter, positionen, buchungsEinstellungen);
            return transfereingangBuchungsergebnis;
        }

        private FehlerObjekt _BucheEmpfangstornosFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var empfangspositionen = _LsbpService.HoleEmpfangPositionenFuer(serverParameter, positionen);

            // Receiving lines count only if at least one of them is fully received, with a
            // quantity above zero and nothing open. Otherwise nothing is cancelled.
            if (!_SindDieEmpangLieferscheineGueltig(empfangspositionen))
                return new FehlerObjekt();

            var fehlerObjekt = _Stornierer.StorniereEmpfang(serverParameter, empfangspositionen, buchungsEinstellungen);
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            // Only with DifferenzenEinstellung 2, and only after an error-free cancellation, are
            // the receiving lines also booked as a return.
            if (buchungsEinstellungen.DifferenzenEinstellung == 2)
            {
                fehlerObjekt.AddRange(_Stornierer.BucheEmpfangAlsRetoure(serverParameter, empfangspositionen, buchungsEinstellungen));
            }

            return fehlerObjekt;
        }

        public TransfereingangBuchungsergebnis BucheTransferRetoure(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            if (!_SindDieTransfereingaengeGueltig(positionen))
                return _ErstelleNeuesTransfereingangBuchungsergebnis();

            return _BucheTransferRetoure(serverParameter, positionen, buchungsEinstellungen);
        }

        private TransfereingangBuchungsergebnis _BucheTransferRetoure(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            TransfereingangBuchungsergebnis transfereingangBuchungsergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
            transfereingangBuchungsergebnis.Fehler = _BucheTransferAlsRetourenFuer(serverParameter, positionen, buchungsEinstellungen);
            return transfereingangBuchungsergebnis;
        }

        /// <summary>
        /// Runs the shipping side and the receiving side independently, so an error or a failed
        /// gate on one side does not stop the other. The shipping errors come first in the merged
        /// result.
        /// </summary>
        private FehlerObjekt _BucheTransferAlsRetourenFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            FehlerObjekt fehlerObjekt = new FehlerObjekt();
            fehlerObjekt.AddRange(_BucheVesandAlsRetourenFuer(serverParameter, positionen, buchungsEinstellungen));
            fehlerObjekt.AddRange(_BucheEmpfangAlsRetourenFuer(serverParameter, positionen, buchungsEinstellungen));
            return fehlerObjekt;
        }

        private FehlerObjekt _BucheVesandAlsRetourenFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // Each side loads its own delivery note lines from the same positions and applies its
            // own quantity gate.
            var versandpositionen = _LsbpService.HoleVersandPositionenFuer(serverParameter, positionen);
            if (!_HabenDieLieferscheineOffeneMengen(versandpositionen))
                return new FehlerObjekt();

            return _Stornierer.StorniereVersandAlsRetoure(serverParameter, versandpositionen, buchungsEinstellungen);
        }

        private FehlerObjekt _BucheEmpfangAlsRetourenFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var empfangspositionen = _LsbpService.HoleEmpfangPositionenFuer(serverParameter, positionen);
            if (!_SindDieEmpangLieferscheineGueltig(empfangspositionen))
                return new FehlerObjekt();

            return _Stornierer.BucheEmpfangAlsRetoure(serverParameter, empfangspositionen, buchungsEinstellungen);
        }

        /// <summary>
        /// Null and empty both count as invalid. This is the guard that every public entry taking a
        /// list uses.
        /// </summary>
        private bool _SindDieTransfereingaengeGueltig(IEnumerable<TrfsPosition> positionen)
        {
            return positionen != null && positionen.Any();
        }

        private TransfereingangBuchungsergebnis _ErstelleNeuesTransfereingangBuchungsergebnis()
        {
            return new TransfereingangBuchungsergebnis
            {
                Fehler = new FehlerObjekt(),
                TrfsPositionen = new System.Collections.ObjectModel.ObservableCollection<TrfsPosition>()
            };
        }

        private bool _HabenDieLieferscheineOffeneMengen(IList<Lsbp> lieferscheine)
        {
            // True only for a non-null list with at least one line whose lsbp_menge_offen is above
            // zero. For example, open quantities [0, 0, 3] pass, while [0, 0] and an empty list do
            // not.
            return lieferscheine != null && lieferscheine.Any() && lieferscheine.Any(p => p.lsbp_menge_offen > 0);
        }

        private bool _SindDieEmpangLieferscheineGueltig(System.Collections.ObjectModel.ObservableCollection<Lsbp> lieferscheine)
        {
            // True when some line has lsbp_menge above zero and lsbp_menge_offen exactly zero. For
            // example, (menge 5, offen 0) passes, while (5, 2) and (0, 0) do not.
            return lieferscheine != null && lieferscheine.Any() && lieferscheine.Any(p => p.lsbp_menge > 0 && p.lsbp_menge_offen == 0);
        }

        /// <summary>
        /// Books all lines of one document number with fixed settings: Menge 0 and no delivery note
        /// printing. Unlike the list entry, it returns the service's FehlerObjekt directly and
        /// never cancels open shipping afterwards.
        /// </summary>
        public FehlerObjekt BucheTransfers(ServerParameter serverParameter, string belegnummer)
        {
            // A null or empty number, or lines without any open quantity, give an empty error
            // object and nothing is booked.
            if (string.IsNullOrEmpty(belegnummer))
                return new FehlerObjekt();

            var positionen = _LsbpService.HolePositionenFuer(serverParameter, belegnummer);
            if (!_HabenDieLieferscheineOffeneMengen(positionen))
                return new FehlerObjekt();

            var buchungsEinstellungen = new TrfsBuchnungsEinstellungen()
            {
                Menge = 0,
                DruckVorgabe = new DruckVorgabe()
                {
                    Lieferschein = false
                }
            };

            return _TransfereingangService.BucheTransfereingangFuer(serverParameter, positionen, buchungsEinstellungen);
        }
    }
}
