/*
 * Cancels the receipt of transfers booked over the transfer account. In one transaction it writes
 * storno wabe positions in the lsbp's direction for the received quantity, takes that quantity out
 * of the receiving branch's stock, and reopens the position.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Storniert den Empfang von Transfers ueber das Transferkonto: die empfangene Menge verlaesst den Bestand der Empfangsfiliale und ist wieder unterwegs.</summary>
    public class TransfereingangEmpfangStornoUeberTransferImplementation : TransferBuchungBasis, ITransfereingangEmpfangStornoUebertransferService
    {
        private readonly IWabeFuellerTransfereingangStorno _WabeFueller;

        public TransfereingangEmpfangStornoUeberTransferImplementation() : this(new WabeFuellerTransfereingangStorno())
        {
        }

        public TransfereingangEmpfangStornoUeberTransferImplementation(IWabeFuellerTransfereingangStorno wabeFueller)
        {
            _WabeFueller = wabeFueller;
        }

        public FehlerObjekt Storniere(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var empfangene = _Empfangene(positionen);
            return _BucheInTransaktion(empfangene, dbZugriff =>
            {
                _WabeFueller.Initialisiere(dbZugriff);
                var fehler = _WabeFueller.Fuelle(new BuchungTransfereingangStorno
                {
                    Parameter = serverParameter,
                    PcName = PcName,
                    Positionen = empfangene.Select(x => _ErstellePosition(serverParameter, x, _Empfangen(x))).ToList()
                });
                foreach (var position in empfangene)
                {
                    // Unlike the direct cancellation, the sending branch gets nothing back: the
                    // goods count as in transit again.
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_an_key_fili, -_Empfangen(position)));
                    // Open is set to the full quantity, so received drops to 0: 10 with 4 open
                    // becomes 10 open. With status Gedruckt and a positive open quantity, the
                    // transfer receipt can book the position again.
                    fehler.AddRange(_SpeicherePosition(serverParameter, position, position.lsbp_menge, position.lsbp_menge, StatusTransfer.Gedruckt));
                }
                return fehler;
            });
        }
    }
}
