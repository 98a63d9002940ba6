/*
 * Books the receipt of open transfer positions. The quantity per position is fixed before the
 * transaction. Inside it, wabe positions are written, the quantity goes into the receiving
 * branch's stock, and each position's open quantity and status are updated. Print jobs for the
 * same quantities are created in the same transaction, but only if nothing failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht den Eingang offener Transferpositionen: die Menge (die offene, mit Einstellung Menge hoechstens so viel) geht in den
    /// Bestand der Empfangsfiliale; ganz empfangen ist eine Position eingebucht, sonst zwischengebucht. Dazu wird gedruckt,
    /// was die Druckvorgabe der Einstellungen sagt.
    /// </summary>
    public class TransfereingangImplementation : TransferBuchungBasis, ITransfereingangService
    {
        private readonly IWabeFuellerTransfereingang _WabeFueller;
        private readonly IDruckjobErzeuger _DruckjobErzeuger;

        public TransfereingangImplementation() : this(new WabeFuellerTransfereingang(), new DruckjobErzeuger())
        {
        }

        public TransfereingangImplementation(IWabeFuellerTransfereingang wabeFueller, IDruckjobErzeuger druckjobErzeuger)
        {
            _WabeFueller = wabeFueller;
            _DruckjobErzeuger = druckjobErzeuger;
        }

        public FehlerObjekt BucheTransfereingangFuer(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // Positions with nothing open are skipped; if none remain, _BucheInTransaktion does
            // nothing.
            var offene = positionen.Where(x => x.lsbp_menge_offen > 0).ToList();
            // A positive Menge setting caps each position: Menge 3 with 5 open books 3 and leaves
            // 2, while Menge 0 books all 5. The quantities are computed once so wabe, stock,
            // position and print all use the same numbers.
            var mengen = offene.ToDictionary(x => x, x => buchungsEinstellungen.Menge > 0 ? Math.Min(buchungsEinstellungen.Menge, x.lsbp_menge_offen) : x.lsbp_menge_offen);
            return _BucheInTransaktion(offene, dbZugriff =>
            {
                _WabeFueller.Initialisiere(dbZugriff);
                var fehler = _WabeFueller.Fuelle(new BuchungTransfereingang
                {
                    Parameter = serverParameter,
                    PcName = PcName,
                    Positionen = offene.Select(x => _ErstellePosition(serverParameter, x, mengen[x])).ToList()
                });
                foreach (var position in offene)
                {
                    var offen = position.lsbp_menge_offen - mengen[position];
                    fehler.AddRange(_BucheBestand(serverParameter, position, position.lsbp_an_key_fili, mengen[position]));
                    // Example: with 5 open, booking 3 leaves 2, giving Zwischengebucht, while
                    // booking all 5 leaves 0, giving Eingebucht. The total quantity is kept.
                    fehler.AddRange(_SpeicherePosition(serverParameter, position, position.lsbp_menge, offen, offen == 0 ? StatusTransfer.Eingebucht : StatusTransfer.Zwischengebucht));
                }
                // Printing is skipped when a stock or position booking reported an error, or when
                // no print default is set.
                if (!fehler.HatFehler() && buchungsEinstellungen.DruckVorgabe != null)
                {
                    fehler.AddRange(_Drucke(serverParameter, offene, mengen, buchungsEinstellungen.DruckVorgabe, dbZugriff));
                }
                return fehler;
            });
        }

        private FehlerObjekt _Drucke(ServerParameter serverParameter, IEnumerable<Lsbp> positionen, IDictionary<Lsbp, int> mengen, DruckVorgabe druckVorgabe, IDbZugriff dbZugriff)
        {
            // Binds the print generator to the transaction's data access, so its rows go through
            // that access.
            _DruckjobErzeuger.Initialisiere(dbZugriff);
            // Creates one print booking per article (agru, aaus). Its positions carry the
            // receiving branch and the quantity booked now, not the transfer total.
            var buchungen = positionen.GroupBy(x => new { x.lsbp_key_agru, x.lsbp_key_aaus }).Select(x => new BuchungDruck
            {
                Parameter = serverParameter,
                KeyAgru = x.Key.lsbp_key_agru,
                KeyAaus = x.Key.lsbp_key_aaus,
                DruckeEtikett = druckVorgabe.Etikett,
                DruckeKarteiKarte = druckVorgabe.Karteikarte,
                DruckeLieferschein = druckVorgabe.Lieferschein,
                Positionen = x.Select(y => new BuchungDruckPosition { KeyFili = y.lsbp_an_key_fili, PosRef = y.lsbp_pos_ref, Menge = mengen[y] }).ToList()
            });
            // Uses print type 1 and no label type. Whether a new job starts follows the
            // generator's NeueDruckJobsErstellen as it is currently set.
            return _DruckjobErzeuger.Erzeuge(buchungen.Cast<IBuchung>().ToList(), 1, null);
        }
    }
}
