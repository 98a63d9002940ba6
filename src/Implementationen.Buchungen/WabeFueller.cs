/*
 * Fills the WabeFuellerBasis hooks for branch transfer bookings. Existing Wabe rows are deleted by
 * a filter on the booking's PC name. New Wabe rows are built one per position, sharing one key
 * fetched from the key generator for the booking. Service and key generator come from the base
 * class.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class WabeFueller : WabeFuellerBasis<IBuchungFilialverschiebung >, IWabeFueller
    {
        #region Konstruktoren
        public WabeFueller()
        {
        }

        public WabeFueller(IWabeService wabeService, ISchluesselGenerator schluesselGenerator) : base(wabeService, schluesselGenerator)
        {
        }
        #endregion

        #region Basisüberschreibungen
        protected override FehlerObjekt _LoescheWarenbewegungenFuer(IBuchungFilialverschiebung  buchung)
        {
            // Deletion is keyed on the PC name only, not on branches or articles.
            return _WabeService.LoescheFuerFilter(buchung.Parameter, _ErstelleFilterFuer(buchung.PcName));
        }

        protected override IList<Wabe> _ErstelleWarenbewegungslisteAus(IBuchungFilialverschiebung  buchung)
        {
            // One key for the whole booking; lfdNr is pre-incremented, so positions get 1, 2, 3 in
            // order. ToList runs the Select once, so the numbering is applied once.
            var schluessel = _SchluesselGenerator.HoleSchluesselFuer(buchung.Parameter);
            var lfdNr = 0;
            return buchung.Positionen.Select(pos => _ErstelleWabeAus(buchung.PcName, pos, schluessel, ++lfdNr)).ToList();
        }
        #endregion

        #region Private Hilfen
        private Wabe _ErstelleWabeAus(string pcName, BuchungFilialverschiebungPosition pos, int schluessel, int lfdNr)
        {
            // The reference combines target branch, booking key and running number, so positions
            // in one booking get distinct references; each row starts with wabe_buchung_ok false.
            var wabe = new Wabe
                {
                    wabe_von_key_fili = pos.VonKeyFiliale,
                    wabe_an_key_fili =pos.AnKeyFiliale,
                    wabe_key_agru = pos.KeyAgru,
                    wabe_key_aaus= pos.KeyAaus,
                    wabe_pos_ref= pos.PosRef,
                    wabe_menge = pos.Menge,
                    wabe_budat= pos.Buchungsdatum,
                    wabe_key_pers = pos.KeyPers,
                    wabe_referenz = _ErstelleSchluesselAus(pos.AnKeyFiliale, schluessel, lfdNr),
                    wabe_pcname = pcName,
                    wabe_buchung_ok = false,
                    Status = ElementStatus.Alle
                };
            return wabe;
        }
        #endregion
    }
}
