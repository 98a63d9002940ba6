/*
 * Cancels the open quantity of transfer positions inside one transaction. The three public entry
 * points differ only in the status they write: Storniert, Retoure, or, for the open variant, a
 * status chosen per position from what was already received. The shared path keeps the positions
 * that have an open quantity and lets the wabe filler write movements for that quantity. It then
 * books that quantity on the stock of the sending branch (lsbp_von_key_fili) and saves each
 * position with the chosen status.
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
    /// Storniert die offene Menge von Transferpositionen: sie geht in den Bestand der versendenden Filiale zurueck und zaehlt
    /// nicht mehr zur versandten Menge. Als Bestand wird die Position storniert, als Retoure Retoure; der offene Rest nach
    /// einem Teilempfang laesst sie eingebucht.
    /// </summary>
    public class TransfereingangStornoImplementation : TransferBuchungBasis, ITransfereingangStornoService
    {
        private readonly IWabeFuellerTransfereingangStorno _WabeFueller;

        public TransfereingangStornoImplementation() : this(new WabeFuellerTransfereingangStorno())
        {
        }

        public TransfereingangStornoImplementation(IWabeFuellerTransfereingangStorno wabeFueller)
        {
            _WabeFueller = wabeFueller;
        }

        public FehlerObjekt StorniereVersandAlsBestand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            return _StorniereVersand(serverParameter, positionen, StatusTransfer.Storniert);
        }

        public FehlerObjekt StorniereVersandAlsRetoure(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            return _StorniereVersand(serverParameter, positionen, StatusTransfer.Retoure);
        }

        public FehlerObjekt StorniereOffnenVersand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            return _StorniereVersand(serverParameter, positionen, null);
        }

        private FehlerObjekt _StorniereVersand(ServerParameter serverParameter, IEnumerable<Lsbp> positionen, StatusTransfer? status)
        {
            // Only positions with an open quantity above zero take part. The list is materialized
            // so that the wabe positions and the booking loop below see exactly the same set.
            var offene = positionen.Where(x => x.lsbp_menge_offen > 0).ToList();
            return _BucheInTransaktion(offene, dbZugriff =>
            {
                // The filler is bound to this transaction's database access before Fuelle, so its
                // movements go through the same access as the bookings below.
                _WabeFueller.Initialisiere(dbZugriff);
                var fehler = _WabeFueller.Fuelle(new BuchungTransfereingangStorno
                {
                    Parameter = serverParameter,
                    PcName = PcName,
                    Positionen = offene.Select(x => _ErstellePosition(serverParameter, x, x.lsbp_menge_offen)).ToList()
                });
                foreach (var position in offene)
                {
                    // The received quantity picks the status when none was given, as in the open
                    // variant. For example, 3 received gives Eingebucht and 0 received gives
                    // Storniert.
                    var empfangen = _Empfangen(position);
                    // Errors of every step are added to the filler's result instead of ending the
                    // loop, so each position is still attempted.
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_von_key_fili, position.lsbp_menge_offen));
                    fehler.AddRange(_SpeicherePosition(serverParameter, position, empfangen, 0,
                        status ?? (empfangen > 0 ? StatusTransfer.Eingebucht : StatusTransfer.Storniert)));
                }
                return fehler;
            });
        }
    }
}
