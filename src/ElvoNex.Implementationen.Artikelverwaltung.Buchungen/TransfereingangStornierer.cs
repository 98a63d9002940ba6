/*
 * Routes transfer cancellations and return bookings for delivery note lines to four separate
 * services. Shipping cancellations pass straight through to one storno service. Receipt
 * cancellation splits the lines by BkorBuchart into two disjoint groups, sends each group to its
 * own service and merges their errors. The return booking filters lines the same way but does not
 * split them. Because filtering happens here, the services may receive empty lists.
 */
#region

using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;

#endregion

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class TransfereingangStornierer : ITransfereingangStornierer
    {
        private readonly ITransfereingangStornoService _VersandStornoService;
        private readonly ITransfereingangFilialverschiebungService _FilialverschiebungService;
        private readonly ITransfereingangEmpfangStornoUebertransferService _EmpfangStornoUebertransferService;
        private readonly ITransferEmpfangFuerRetoureService _TransferEmpfangFuerRetoureService;

        /// <summary>
        /// The parameterless constructor wires the default implementations. The other one takes all
        /// four services from outside, without null checks.
        /// </summary>
        public TransfereingangStornierer() : this(
            new TransfereingangStornoImplementation(),
            new TransfereingangFilialverschiebungImplementation(),
            new TransfereingangEmpfangStornoUeberTransferImplementation(),
            new TransferEmpfangFuerRetoureImplementation())
        {
        }

        public TransfereingangStornierer(ITransfereingangStornoService versandStornoService,
            ITransfereingangFilialverschiebungService filialverschiebungService,
            ITransfereingangEmpfangStornoUebertransferService empfangStornoUebertransferService, 
            ITransferEmpfangFuerRetoureService transferEmpfangFuerRetoureService)
        {
            _VersandStornoService = versandStornoService;
            _FilialverschiebungService = filialverschiebungService;
            _EmpfangStornoUebertransferService = empfangStornoUebertransferService;
            _TransferEmpfangFuerRetoureService = transferEmpfangFuerRetoureService;
        }

        public FehlerObjekt StorniereVersandAlsBestand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            return _VersandStornoService.StorniereVersandAlsBestand(serverParameter, positionen, buchungsEinstellungen);
        }

        public FehlerObjekt StorniereVersandAlsRetoure(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            return _VersandStornoService.StorniereVersandAlsRetoure(serverParameter, positionen, buchungsEinstellungen);
        }

        public FehlerObjekt StorniereOffnenVersand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            return _VersandStornoService.StorniereOffnenVersand(serverParameter, positionen, buchungsEinstellungen);
        }

        /// <summary>
        /// Both groups are always processed, even when the first returns errors, and the direct
        /// group's errors come first. For example, take lines A (menge 3, offen 0, Buchart 5), B
        /// (menge 2, offen 0, Buchart 1) and C (menge 4, offen 1). A goes to
        /// _FilialverschiebungService, B goes to _EmpfangStornoUebertransferService, and C goes to
        /// neither.
        /// </summary>
        public FehlerObjekt StorniereEmpfang(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            FehlerObjekt fehlerObjekt = new FehlerObjekt();
            fehlerObjekt.AddRange(_StorniereEmpfangDirekt(serverParameter, positionen, buchungsEinstellungen));
            fehlerObjekt.AddRange(_StorniereEmpfangUeberTransfer(serverParameter, positionen, buchungsEinstellungen));
            return fehlerObjekt;
        }

        private FehlerObjekt _StorniereEmpfangDirekt(ServerParameter serverParameter, IEnumerable<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // Keeps only fully received lines with BkorBuchart 5. The list passed on may be empty.
            List<Lsbp> storniertePositionen = positionen.Where(p => p.lsbp_menge > 0 && p.lsbp_menge_offen == 0 && p.BkorBuchart == 5).ToList();
            return _FilialverschiebungService.Storniere(serverParameter, storniertePositionen, buchungsEinstellungen);
        }

        private FehlerObjekt _StorniereEmpfangUeberTransfer(ServerParameter serverParameter, IEnumerable<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // Among fully received lines this is the complement of the direct case, every
            // BkorBuchart other than 5, so no line reaches both services.
            List<Lsbp> storniertePositionen = positionen.Where(p => p.lsbp_menge > 0 && p.lsbp_menge_offen == 0 && !(p.BkorBuchart == 5)).ToList();
            return _EmpfangStornoUebertransferService.Storniere(serverParameter, storniertePositionen, buchungsEinstellungen);
        }

        public FehlerObjekt BucheEmpfangAlsRetoure(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // Keeps fully received lines (quantity above zero, nothing open) whatever their
            // BkorBuchart. positionen must not be null, because Where is called on it directly.
            var empfangsPositionen = positionen.Where(p => p.lsbp_menge > 0 && p.lsbp_menge_offen == 0).ToList();
            return _TransferEmpfangFuerRetoureService.Buche(serverParameter, empfangsPositionen, buchungsEinstellungen);
        }
    }
}
