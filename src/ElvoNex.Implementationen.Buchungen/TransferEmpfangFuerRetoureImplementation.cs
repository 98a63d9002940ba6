/*
 * Books received transfers back as a return. Only received positions count. In one transaction, a
 * branch move from the receiving branch back to the sending one is written to wabe. Then, for each
 * position, the received quantity leaves the receiving branch's stock and returns to the sending
 * branch's stock, and the position is saved with status Retoure.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht empfangene Transfers als Retoure: die empfangene Menge geht als Filialverschiebung aus dem Bestand der
    /// Empfangsfiliale in den der versendenden zurueck; die Position ist Retoure.
    /// </summary>
    public class TransferEmpfangFuerRetoureImplementation : TransferBuchungBasis, ITransferEmpfangFuerRetoureService
    {
        private readonly IWabeFueller _WabeFueller;

        public TransferEmpfangFuerRetoureImplementation() : this(new WabeFueller())
        {
        }

        public TransferEmpfangFuerRetoureImplementation(IWabeFueller wabeFueller)
        {
            _WabeFueller = wabeFueller;
        }

        public FehlerObjekt Buche(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var empfangene = _Empfangene(positionen);
            return _BucheInTransaktion(empfangene, dbZugriff =>
            {
                _WabeFueller.Initialisiere(dbZugriff);
                // From and to are swapped relative to the lsbp, so the movement runs back to the
                // sending branch.
                var fehler = _WabeFueller.Fuelle(new BuchungFilialverschiebung
                {
                    Parameter = serverParameter,
                    PcName = PcName,
                    Positionen = empfangene.Select(x => new BuchungFilialverschiebungPosition
                    {
                        VonKeyFiliale = x.lsbp_an_key_fili,
                        AnKeyFiliale = x.lsbp_von_key_fili,
                        KeyAgru = x.lsbp_key_agru,
                        KeyAaus = x.lsbp_key_aaus,
                        PosRef = x.lsbp_pos_ref,
                        Menge = _Empfangen(x),
                        Buchungsdatum = System.DateTime.Now,
                        KeyPers = serverParameter.Editor
                    }).ToList()
                });
                // Errors from each step are collected and the loop carries on; the whole
                // FehlerObjekt becomes the transaction's result.
                foreach (var position in empfangene)
                {
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_an_key_fili, -_Empfangen(position)));
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_von_key_fili, _Empfangen(position)));
                    // Quantities stay as they were, so the received quantity is still positive,
                    // but the Retoure status keeps the position out of _Empfangene.
                    fehler.AddRange(_SpeicherePosition(serverParameter, position, position.lsbp_menge, position.lsbp_menge_offen, StatusTransfer.Retoure));
                }
                return fehler;
            });
        }
    }
}
