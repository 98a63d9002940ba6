/*
 * Builds one return booking (BuchungAuswahlRuecknahme) for each eligible position of the given
 * selections. ErzeugeBuchungenFuer checks the arguments and stores them in fields, then starts a
 * new result list, fetches the home currency once and adds one booking for each position. That
 * order matters: the currency must be in its field before any booking is built. The fields keep
 * the state of the last call and are overwritten by the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AuswahlBuchungsErsteller : IAuswahlBuchungsErsteller
    {
        private readonly IErmittlerHauswaehrung _ErmittlerHauswaehrung;

        private List<BuchungAuswahlRuecknahme> _Buchungen;
        private ServerParameter _ServerParameter;
        private string _Hauswaehrung;
        /// <summary>
        /// Internal so the clock can be replaced; it is read twice per booking, so VkDatum and
        /// EditDat may differ by a few ticks.
        /// </summary>
        internal Func<DateTime> _AktuellesDatum = () => DateTime.Now;
        private IList<Auswahl> _Auswahlen;
        private int _KeyFili;

        public AuswahlBuchungsErsteller()
            : this(new ErmittlerHauswaehrung())
        {

        }

        public AuswahlBuchungsErsteller(IErmittlerHauswaehrung ermittlerHauswaehrung)
        {
            _ErmittlerHauswaehrung = ermittlerHauswaehrung;
        }

        public List<BuchungAuswahlRuecknahme> ErzeugeBuchungenFuer(ServerParameter serverParameter, IList<Auswahl> auswahlen, int keyFili)
        {
            _PruefeParameter(serverParameter, auswahlen, keyFili);
            _ErstelleBuchungen();
            return _Buchungen;
        }

        private void _ErstelleBuchungen()
        {
            _InitialisiereBuchungen();
            _ErmittleHauswaehrung();
            _ErstelleBuchungenFuerJedeAuswahl();
        }

        private void _InitialisiereBuchungen()
        {
            // A fresh list per call, so bookings from an earlier call are not carried over.
            _Buchungen = new List<BuchungAuswahlRuecknahme>();
        }

        private void _ErstelleBuchungenFuerJedeAuswahl()
        {
            foreach (var kopf in _Auswahlen)
            {
                _ErstelleBuchungenFuerDiePositionenDer(kopf);
            }
        }

        private void _ErstelleBuchungenFuerDiePositionenDer(Auswahl auswahl)
        {
            // Positions whose PosRef is 255 get no booking.
            foreach (var position in auswahl.Positionen.Where(x => x.PosRef != 255))
            {
                _Buchungen.Add(_ErzeugeBuchungFuer(auswahl, position));
            }
        }

        private void _PruefeParameter(ServerParameter serverParameter, IList<Auswahl> auswahlen, int keyFili)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (auswahlen == null)
            {
                throw new ArgumentNullException("auswahlen");
            }

            _ServerParameter = serverParameter;
            _Auswahlen = auswahlen;
            // A negative branch key is treated as 0, which later means the branch of each
            // selection is used.
            _KeyFili = keyFili < 0 ? 0 : keyFili;
        }

        private void _ErmittleHauswaehrung()
        {
            _Hauswaehrung = _ErmittlerHauswaehrung.ErmittleHauswaehrungFuer(_ServerParameter);
        }

        private BuchungAuswahlRuecknahme _ErzeugeBuchungFuer(Auswahl kopf, AuswahlPosition position)
        {
            // With a branch key of 0 the selection's own branch is used, for example 12, and any
            // other value overrides it for every booking.
            int keyFili = _KeyFili == 0 ? kopf.KeyFili : _KeyFili;

            var buchung = new BuchungAuswahlRuecknahme();

            buchung.KeyAgru = position.KeyAgru;
            buchung.KeyAaus = position.KeyAaus;
            buchung.PosRef = position.PosRef;
            buchung.Menge = position.Menge;
            buchung.VkAkt = position.VkSoll;
            buchung.VkIst = position.VkWert;
            buchung.Wetter = null;
            buchung.VkDatum = _AktuellesDatum();
            buchung.KeyPers = kopf.KeyPers;
            buchung.KeyKund = kopf.KeyKund;
            buchung.EditDat = _AktuellesDatum();
            buchung.Waehrung = _Hauswaehrung;
            buchung.Referenz = "";
            buchung.IstStorniert = false;
            // The Awal fields keep the origin of the selection: its branch, till, till start,
            // receipt and receipt position.
            buchung.AwalKeyFili = kopf.KeyFili;
            buchung.AwalKasse = kopf.Kasse;
            buchung.AwalKeyKast = kopf.Kassenstart;
            buchung.AwalBonNr = kopf.Bon;
            buchung.AwalBonPos = position.BonPosition;
            buchung.KeyFili = keyFili;
            // Till and receipt fields of the new booking stay 0.
            buchung.Kasse = 0;
            buchung.KeyKast = 0;
            buchung.BonNr = 0;
            buchung.BonPos = 0;
            buchung.KeyBlgk = kopf.KeyBlgk;
            buchung.BelegNummer = kopf.BelegNummer;
            buchung.Parameter = _ServerParameter;
            // The selected flag of the position decides whether the booking goes onto a document.
            buchung.IstFuerBeleg = position.Ausgewaehlt;

            return buchung;
        }
    }
}
