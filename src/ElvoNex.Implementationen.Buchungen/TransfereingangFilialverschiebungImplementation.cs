/*
 * Cancels the receipt of direct branch moves that bypass the transfer account. In one transaction
 * it writes the storno wabe positions for the received quantity, moves that quantity from the
 * receiving branch's stock back into the sending branch's stock, and marks the position Storniert.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Storniert den Empfang direkter Filialverschiebungen (ohne Transferkonto): die empfangene Menge geht aus dem Bestand der
    /// Empfangsfiliale zurueck in den der versendenden; die Position ist storniert.
    /// </summary>
    public class TransfereingangFilialverschiebungImplementation : TransferBuchungBasis, ITransfereingangFilialverschiebungService
    {
        private readonly IWabeFuellerTransfereingangStorno _WabeFueller;

        public TransfereingangFilialverschiebungImplementation() : this(new WabeFuellerTransfereingangStorno())
        {
        }

        public TransfereingangFilialverschiebungImplementation(IWabeFuellerTransfereingangStorno wabeFueller)
        {
            _WabeFueller = wabeFueller;
        }

        public FehlerObjekt Storniere(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var empfangene = _Empfangene(positionen);
            return _BucheInTransaktion(empfangene, dbZugriff =>
            {
                _WabeFueller.Initialisiere(dbZugriff);
                // The positions keep the lsbp direction from the sending to the receiving branch
                // and carry the received quantity.
                var fehler = _WabeFueller.Fuelle(new BuchungEmpfangStornoOhneTransferkonto
                {
                    Parameter = serverParameter,
                    PcName = PcName,
                    Positionen = empfangene.Select(x => _ErstellePosition(serverParameter, x, _Empfangen(x))).ToList()
                });
                foreach (var position in empfangene)
                {
                    // Both stock changes use the same received quantity, so the total over the two
                    // branches stays the same.
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_an_key_fili, -_Empfangen(position)));
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_von_key_fili, _Empfangen(position)));
                    // Quantities stay unchanged and the status becomes Storniert, which takes the
                    // position out of _Empfangene.
                    fehler.AddRange(_SpeicherePosition(serverParameter, position, position.lsbp_menge, position.lsbp_menge_offen, StatusTransfer.Storniert));
                }
                return fehler;
            });
        }
    }
}
