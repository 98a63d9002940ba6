/*
 * Turns each position of a cancelled transfer receipt into a new goods-movement record (Wabe) and
 * deletes earlier records by workstation name. The base class WabeFuellerBasis drives the work
 * through the two overrides. _ErstelleWarenbewegungslisteAus draws one key for the whole booking
 * and numbers the positions, and _ErstelleWabeAus copies each position's fields into a Wabe.
 * _LoescheWarenbewegungenFuer removes records matching a filter built from the booking's PcName.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class WabeFuellerTransfereingangStorno : WabeFuellerBasis<IBuchungTransfereingangStorno>, IWabeFuellerTransfereingangStorno
    {
        public WabeFuellerTransfereingangStorno()
        {
        }

        public WabeFuellerTransfereingangStorno(IWabeService wabeService, ISchluesselGenerator schluesselGenerator)
            : base(wabeService, schluesselGenerator)
        {
        }

        protected override IList<Wabe> _ErstelleWarenbewegungslisteAus(IBuchungTransfereingangStorno buchung)
        {
            // One key is drawn per booking, not per position, so every Wabe of this booking shares
            // it and only the running number tells them apart.
            int schluessel = _SchluesselGenerator.HoleSchluesselFuer(buchung.Parameter);
            int lfdNr = 0;

            // The running number is pre-incremented inside Select, so with three positions the
            // references get 1, 2 and 3; ToList runs the query at once so the counter is used just
            // once.
            return buchung.Positionen
                          .Select(pos => _ErstelleWabeAus(buchung, pos, schluessel, ++lfdNr))
                          .ToList();
        }

        protected override FehlerObjekt _LoescheWarenbewegungenFuer(IBuchungTransfereingangStorno buchung)
        {
            return _WabeService.LoescheFuerFilter(buchung.Parameter, _ErstelleFilterFuer(buchung.PcName));
        }

        private Wabe _ErstelleWabeAus(IBuchungTransfereingangStorno buchung, BuchungTransfereingangPosition pos, int schluessel, int lfdNr)
        {
            Wabe wabe = new Wabe();
            wabe.wabe_von_key_fili = pos.VonKeyFiliale;
            wabe.wabe_an_key_fili = pos.AnKeyFiliale;
            wabe.wabe_key_agru = pos.KeyAgru;
            wabe.wabe_key_aaus = pos.KeyAaus;
            wabe.wabe_pos_ref = pos.PosRef;
            wabe.wabe_bkor_nummer = pos.BkorNummer;
            wabe.wabe_bebw_nummer = pos.BkorBeBwNr;
            wabe.wabe_menge = _ErmittlerBuchungsmenge(buchung, pos);
            wabe.wabe_budat = pos.Buchungsdatum;
            wabe.wabe_key_pers = pos.KeyPers;
            // The reference combines the receiving branch, the shared booking key and the running
            // number of the position.
            wabe.wabe_referenz = _ErstelleSchluesselAus(pos.AnKeyFiliale, schluessel, lfdNr);
            wabe.wabe_pcname = buchung.PcName;
            // New records start as not booked and are marked as added.
            wabe.wabe_buchung_ok = false;
            wabe.Status = ElementStatus.Hinzugefuegt;

            return wabe;
        }

        private int _ErmittlerBuchungsmenge(IBuchungTransfereingangStorno buchung, BuchungTransfereingangPosition pos)
        {
            // The exact runtime type is compared, so subclasses of
            // BuchungEmpfangStornoOhneTransferkonto keep the positive quantity; for that type a
            // quantity of 4 is stored as -4.
            if (buchung.GetType() == typeof(BuchungEmpfangStornoOhneTransferkonto))
            {
                return pos.Menge * -1;
            }

            return pos.Menge;
        }
    }
}
