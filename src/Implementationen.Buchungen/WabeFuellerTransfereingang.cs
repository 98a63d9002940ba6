/*
 * Builds and deletes goods-movement records (Wabe) for an incoming transfer booking by overriding
 * two hooks of WabeFuellerBasis. Deletion goes through the wabe service with a filter built from
 * the booking's PC name. Creation turns each booking position into one Wabe, with references built
 * from a single generated key plus a running number.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class WabeFuellerTransfereingang : WabeFuellerBasis<IBuchungTransfereingang>, IWabeFuellerTransfereingang
    {
        public WabeFuellerTransfereingang() {}

        public WabeFuellerTransfereingang(IWabeService wabeService, ElvoNex.Datenzugriff.ISchluesselGenerator schluesselGenerator) : base(wabeService, schluesselGenerator)
        {
        }

        protected override FehlerObjekt _LoescheWarenbewegungenFuer(IBuchungTransfereingang buchung)
        {
            // The records to delete are chosen only by the filter built from the booking's PC
            // name, applied with the booking's parameters.
            return _WabeService.LoescheFuerFilter(buchung.Parameter, _ErstelleFilterFuer(buchung.PcName));
        }

        protected override IList<Wabe> _ErstelleWarenbewegungslisteAus(IBuchungTransfereingang buchung)
        {
            string pcName = buchung.PcName;
            // One key is fetched per booking, so all positions share it and differ only by their
            // running number.
            int schluessel = _SchluesselGenerator.HoleSchluesselFuer(buchung.Parameter);
            int lfdNr = 0;
            // The pre-increment numbers positions from 1, so three positions get 1, 2 and 3.
            // ToList evaluates the lambda once, so the counter is not advanced again by a later
            // enumeration.
            return buchung.Positionen.Select(pos => _ErstelleWabeAus(pcName, pos, schluessel, ++lfdNr)).ToList();
        }

        private Wabe _ErstelleWabeAus(string pcName, BuchungTransfereingangPosition pos, int schluessel, int lfdNr)
        {
            Wabe wabe = new Wabe();
            wabe.wabe_von_key_fili = pos.VonKeyFiliale;
            wabe.wabe_an_key_fili = pos.AnKeyFiliale;
            wabe.wabe_key_agru = pos.KeyAgru;
            wabe.wabe_key_aaus = pos.KeyAaus;
            wabe.wabe_pos_ref = pos.PosRef;
            wabe.wabe_bkor_nummer = pos.BkorNummer;
            wabe.wabe_menge = (decimal)pos.Menge;
            wabe.wabe_budat = pos.Buchungsdatum;
            wabe.wabe_key_pers = pos.KeyPers;
            wabe.wabe_referenz = _ErstelleSchluesselAus(pos.AnKeyFiliale, schluessel, lfdNr);
            wabe.wabe_pcname = pcName;
            // New records start as not yet booked and with status Neu.
            wabe.wabe_buchung_ok = false;
            wabe.Status = ElementStatus.Neu;
            return wabe;
        }
    }
}
