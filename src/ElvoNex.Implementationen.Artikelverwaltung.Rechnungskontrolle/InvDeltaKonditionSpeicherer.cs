/*
 * Computes a correcting supplier discount ("delta condition") for each invoice size line whose net
 * purchase price, recalculated from gross price, goods-receipt costs and stored conditions,
 * differs from the net price recorded at goods receipt. SpeichereKonditionen validates the input
 * and loads the invoice positions with their goods receipt. It then fetches every condition linked
 * to any size's assignment key. Each size is then priced, and on a difference a new condition is
 * saved, a new assignment holding the size's conditions plus the delta is created, and the
 * goods-receipt line is repointed to it. Processing stops at the first error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Rechnungskontrolle
{
    public class InvDeltaKonditionSpeicherer : IInvDeltaKonditionSpeicherer
    {
        private readonly IInvZuordnungService _ZuordnungService;
        private readonly IAkekService _AkekService;
        private readonly IRabattParameterAusKonditionenErsteller _RabattParameterErsteller;
        private readonly IDispoPlusEkNettoBerechner _EkNettoBerechner;
        private readonly IAkezService _AkezService;
        private readonly IWpagService _WpagService;

        /// <summary>
        /// Per-call state written by SpeichereKonditionen and its helpers, so each call overwrites
        /// what the previous one left behind.
        /// </summary>
        private ServerParameter _ServerParameter;
        private InvRechnungskopf _Rechnung;
        private InvPositionenUndWareneingang _Rechnungsdaten;
        private IList<Akek> _Konditionen;
        private Akek _DeltaKondition;
        private int _KeyLief;

        public InvDeltaKonditionSpeicherer() : this(new InvZuordnungImplementation(), new AkekImplementation(), new RabattParameterAusKonditionenErsteller(), new DispoPlusEkNettoBerechner(), new AkezImplementation(), new WpagImplementation())
        {
        }

        public InvDeltaKonditionSpeicherer(IInvZuordnungService zuordnungService, IAkekService akekService, IRabattParameterAusKonditionenErsteller rabattParameterErsteller, IDispoPlusEkNettoBerechner ekNettoBerechner, IAkezService akezService, IWpagService wpagService)
        {
            _ZuordnungService = zuordnungService;
            _AkezService = akezService;
            _WpagService = wpagService;
            _EkNettoBerechner = ekNettoBerechner;
            _RabattParameterErsteller = rabattParameterErsteller;
            _AkekService = akekService;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null argument before any state is set. Returns an
        /// empty FehlerObjekt when no invoice positions exist, otherwise the first error met or an
        /// empty one.
        /// </summary>
        public FehlerObjekt SpeichereKonditionen(ServerParameter serverParameter, InvRechnungskopf rechnung)
        {
            _PruefeParameter(serverParameter, rechnung);
            _ErmittleRechnungsdaten();
            // An empty or missing position list ends the call before any condition is loaded or
            // saved.
            if (_KeineRechnungsdatenVorhanden()) { return new FehlerObjekt(); }
            _HoleKonditionen();
            return _SpeichereDeltaKonditionFuerRechnungspositionen();
        }

        private void _ErmittleRechnungsdaten()
        {
            _Rechnungsdaten = _ZuordnungService.HolePositionenUndWareneingangFuer(_ServerParameter, _Rechnung.IvokKeyIvod, _Rechnung.IvokKeyIvok, null);
        }

        private bool _KeineRechnungsdatenVorhanden()
        {
            return _Rechnungsdaten == null || !_Rechnungsdaten.Rechnungspositionen.HatElemente();
        }

        private void _HoleKonditionen()
        {
            _Konditionen = _HoleKonditionenZuRechnungsdaten(_ServerParameter, _Rechnungsdaten.Rechnungspositionen);
            // Runs after the load because later discount calculation reads RabattArtNr, which is
            // filled here from akek_key_raba for every loaded condition.
            _TrageRabattArtNrEin();
        }

        private void _TrageRabattArtNrEin()
        {
            foreach (var kondition in _Konditionen)
            {
                kondition.RabattArtNr = kondition.akek_key_raba;
            }
        }

        private IList<Akek> _HoleKonditionenZuRechnungsdaten(ServerParameter serverParameter, IEnumerable<InvRechnungsposition> rePositionen)
        {
            var zuordnungen = _ErmittleZuordnungen(rePositionen);
            return _AkekService.HoleFuerZuordnungen(serverParameter, zuordnungen);
        }

        private IList<int> _ErmittleZuordnungen(IEnumerable<InvRechnungsposition> rePositionen)
        {
            var zuordnungen = new List<int>();
            foreach (var rePosition in rePositionen)
            {
                zuordnungen.AddRange(_ErmittleZuordnungenAusGroessenliste(rePosition));
            }
            // Merges keys from all positions, for example sizes with keys 7, 3 and 7 in one
            // position and 3 in another become [3, 7].
            return zuordnungen.HatElemente() ? zuordnungen.Distinct().OrderBy(x => x).ToList() : zuordnungen;
        }

        private IEnumerable<int> _ErmittleZuordnungenAusGroessenliste(InvRechnungsposition position)
        {
            // Keys of zero or below are dropped, so sizes without an assignment contribute no
            // conditions.
            return position.Groessen.Where(x => x.KeyAkez > 0).Select(y => y.KeyAkez).Distinct();
        }

        private FehlerObjekt _SpeichereDeltaKonditionFuerRechnungspositionen()
        {
            // Reset per call so a delta saved in an earlier call is never reused.
            _DeltaKondition = null;
            var fehler = new FehlerObjekt();
            foreach (var rePosition in _Rechnungsdaten.Rechnungspositionen)
            {
                // Set before the position's sizes are handled because both reuse checks and new
                // deltas are tied to this supplier key.
                _KeyLief = rePosition.KeyLief;
                fehler = _SpeichereDeltaKonditionFuerRechnungsposition(rePosition);
                if (fehler.HatFehler()) { return fehler; }
            }
            return fehler;
        }

        private FehlerObjekt _SpeichereDeltaKonditionFuerRechnungsposition(InvRechnungsposition rePosition)
        {
            var fehler = new FehlerObjekt();
            foreach (var reGroesse in rePosition.Groessen)
            {
                fehler = _SpeichereEkNettoDifferenzenAlsDeltaKondition(rePosition, reGroesse);
                if (fehler.HatFehler()) { return fehler; }
            }
            return fehler;
        }

        private FehlerObjekt _SpeichereEkNettoDifferenzenAlsDeltaKondition(InvRechnungsposition rePosition, InvGroesse reGroesse)
        {
            var ekNettoBerechnet = _BerechneEkNettoAusEkBruttoMitKonditionenAus(rePosition.KeyFili, reGroesse);
            // Example: recalculated 90.00 against a recorded 85.00 gives a difference of 5.00; a
            // negative difference is kept as is.
            var ekNettoDifferenz = ekNettoBerechnet - reGroesse.EkNettoWe;
            // No difference means nothing is saved and the size counts as successful.
            if (ekNettoDifferenz == 0M) { return new FehlerObjekt(); }
            return _SpeichereDeltaKonditionUndAktualisiereZuordnung(ekNettoDifferenz, rePosition, reGroesse);
        }

        private decimal _BerechneEkNettoAusEkBruttoMitKonditionenAus(int keyFili, InvGroesse reGroesse)
        {
            var konditionen = _ErmittleKonditionenFuerGroesse(reGroesse);
            var rabattParameter = _WandleKonditionenInRabattParameter(konditionen);
            return _EkNettoBerechner.BerechneEkNetto(keyFili, reGroesse.EkBruttoWe, reGroesse.WeKosten, rabattParameter);
        }

        private ErweiterteRabattParameter _WandleKonditionenInRabattParameter(IList<Akek> konditionen)
        {
            return _RabattParameterErsteller.ErstelleParameterFuerAvwAus(konditionen);
        }

        private IList<Akek> _ErmittleKonditionenFuerGroesse(InvGroesse reGroesse)
        {
            // Builds a new list on each call, so appending the delta condition later leaves
            // _Konditionen unchanged.
            return _Konditionen.Where(x => x.KeyAkez.Contains(reGroesse.KeyAkez)).ToList();
        }

        private FehlerObjekt _SpeichereDeltaKonditionUndAktualisiereZuordnung(decimal ekNettoDifferenz, InvRechnungsposition rePosition, InvGroesse reGroesse)
        {
            _ErstelleUndSpeichereDeltaKondition(ekNettoDifferenz, reGroesse);
            var konditionen = _ErmittleKonditionenFuerGroesse(reGroesse);
            // The delta is added after the existing conditions of the size, so the new assignment
            // carries the old conditions plus the correction.
            konditionen.Add(_DeltaKondition);
            var fehlerAkeZ = _ErstelleNeueZuordnung(konditionen);
            if (fehlerAkeZ.HatFehler()) { return fehlerAkeZ; }
            // The assignment key comes back as text in EingefuegterSchluessel; a non-numeric value
            // makes Int32.Parse throw.
            return _AktualisiereZuordnungFuerWe(rePosition, reGroesse, Int32.Parse(fehlerAkeZ.EingefuegterSchluessel));
        }

        private FehlerObjekt _ErstelleNeueZuordnung(IList<Akek> konditionen)
        {
            return _AkezService.ErstelleZuordnungenFuerKonditionen(_ServerParameter, konditionen);
        }

        private void _ErstelleUndSpeichereDeltaKondition(decimal ekNettoDifferenz, InvGroesse reGroesse)
        {
            // Expresses the difference as a percentage of gross price, for example 5.00 * 100 /
            // 100.00 = 5. A gross price of zero makes the decimal division throw
            // DivideByZeroException.
            var rabatt = (ekNettoDifferenz * 100M) / reGroesse.EkBruttoWe;
            // Consecutive sizes of the same supplier with the same percentage share one saved
            // delta condition, but each still receives its own new assignment.
            if(_DeltaKonditionMussNichtNeuErstelltWerden(rabatt)) { return;}
            var akek = _ErstelleDeltaKonditionAus(reGroesse, rabatt);
            // The saved condition returned by the service replaces the unsaved object, so later
            // reuse and assignment creation work with that instance.
            _DeltaKondition = _AkekService.SpeichereNeueKonditionen(_ServerParameter, new List<Akek> { akek }).First();
        }

        private bool _DeltaKonditionMussNichtNeuErstelltWerden(decimal rabatt)
        {
            if (_DeltaKondition != null)
            {
                if (_DeltaKondition.akek_key_lief.Equals(_KeyLief))
                {
                    // Decimal Equals compares values, so 5.0 and 5.00 count as the same discount.
                    return _DeltaKondition.akek_rabatt.Equals(rabatt);
                }
            }
            return false;
        }

        private Akek _ErstelleDeltaKonditionAus(InvGroesse reGroesse, decimal rabatt)
        {
            var akek = new Akek();
            // Fixed discount-type key for every delta condition; it is copied into RabattArtNr
            // only for conditions loaded by _HoleKonditionen.
            akek.akek_key_raba = 14;
            akek.akek_key_lief = _KeyLief;
            akek.akek_lfdnr = _ErmittleLfdNrFuerDeltaKondition(reGroesse);
            akek.akek_aktiv = true;
            akek.akek_anfang = false;
            akek.akek_additiv = true;
            akek.akek_rabatt = rabatt;
            akek.akek_buchungsrabatt = true;
            // Only the date part is kept for both the start date and the edit date.
            akek.akek_datum_von = DatumsBereitsteller.Jetzt().Date;
            akek.akek_editor = _ServerParameter.Editor;
            akek.akek_editdat = DatumsBereitsteller.Jetzt().Date;
            akek.Status = ElementStatus.Neu;
            return akek;
        }

        private int _ErmittleLfdNrFuerDeltaKondition(InvGroesse reGroesse)
        {
            var konditionen = _ErmittleKonditionenFuerGroesse(reGroesse);
            // Places the delta after the size's existing conditions, for example existing sequence
            // numbers 1 and 3 give 4; without conditions it starts at 1.
            return !konditionen.HatElemente() ? 1 : konditionen.Max(x => x.akek_lfdnr) + 1;
        }

        private FehlerObjekt _AktualisiereZuordnungFuerWe(InvRechnungsposition rePosition, InvGroesse reGroesse, int keyAkez)
        {
            // Only the single goods-receipt size line of this invoice size is repointed to the new
            // assignment.
            return _WpagService.AktualisiereZuordnungen(_ServerParameter, rePosition.KeyWkop, (int)rePosition.KeyWpar, new List<int> { reGroesse.KeyWpag }, keyAkez);
        }

        private void _PruefeParameter(ServerParameter serverParameter, InvRechnungskopf rechnung)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            if (rechnung == null)
            {
                throw new ArgumentNullException("rechnung");
            }
            // Stored only after both checks pass, so a failed check leaves the previous values in
            // place.
            _ServerParameter = serverParameter;
            _Rechnung = rechnung;
        }
    }
}
