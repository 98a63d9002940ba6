/*
 * Refreshes the purchase conditions of one order. It loads the order's Bpag positions and turns
 * them into grouped bookings. It then collects the Akek conditions for the positions' distinct
 * akez keys, dropping any with key_raba 1 in favour of a single order discount. The conditions and
 * bookings go to the bookings updater. InitialisiereService must be called before either
 * Aktualisiere overload, because _AkekService is only set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AuftragsKonditionenAktualisierer : IAuftragsKonditionenAktualisierer
    {
        private readonly IBpagService _BpagService;
        private readonly IBuchungskonditionenAktualisierer _BuchungskonditionenAktualisierer;
        private readonly IAuftragsBuchungDispoEkKonditionenWandler _AuftragsBuchungDispoEkKonditionenWandler;
        /// <summary>
        /// Not readonly and not set by any constructor; it stays null until InitialisiereService is
        /// called.
        /// </summary>
        private IAkekService _AkekService;

        public AuftragsKonditionenAktualisierer()
            : this(new BpagImplementation(), new BuchungskonditionenAktualisierer())
        {
        }

        public AuftragsKonditionenAktualisierer(IBpagService bpagService, IBuchungskonditionenAktualisierer buchungskonditionenAktualisierer)
		{
			_BpagService  = bpagService;
            _BuchungskonditionenAktualisierer = buchungskonditionenAktualisierer;
			// The converter is always created here and cannot be replaced through a constructor.
			_AuftragsBuchungDispoEkKonditionenWandler = new AuftragsBuchungDispoEkKonditionenWandler();
		}

        public void InitialisiereService(IAkekService service)
        {
            _AkekService = service;
        }

        public FehlerObjekt Aktualisiere(ServerParameter parameter, KonditionFilterParameter filterParameter, ErweiterteZusatzrabatte zusatzRabatte)
        {
            var dispoEkKondPositionen = _BpagService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerBpag(filterParameter.BestellNr));
            // With no positions, a fresh FehlerObjekt is returned and no conditions are loaded or
            // bookings updated.
            if (dispoEkKondPositionen == null || !dispoEkKondPositionen.Any())
            {
                return new FehlerObjekt();
            }

            var auftragsBuchungen = _AuftragsBuchungDispoEkKonditionenWandler.Wandle(parameter, dispoEkKondPositionen);

            // Null akez keys become 0, matching the converter, so these keys line up with the
            // positions' KeyAkez. For example, values 5, null, 5 give [5, 0].
            var akekKeys = dispoEkKondPositionen.Select(d => d.bpag_key_akez ?? 0).Distinct().ToList();
            var akeks = _AkekService.HoleFuerZuordnungen(parameter, akekKeys);
            // Existing key_raba 1 entries are dropped so that only the order discount built below
            // takes their place.
            var nuetzlicheAkeks = akeks.Where(k => k.akek_key_raba != 1).ToList();

            // The new order discount applies to every akez key of the order.
            var neuerAuftragsRabatt = _ErstelleNeuenAuftragrabattFuer(parameter, akekKeys, zusatzRabatte);
            nuetzlicheAkeks.Add(neuerAuftragsRabatt);

            return _BuchungskonditionenAktualisierer.AktualisiereBuchungenVonArtikelverwaltung(parameter, filterParameter.KeyLief, nuetzlicheAkeks, akekKeys, auftragsBuchungen);
        }

        public FehlerObjekt Aktualisiere(ServerParameter parameter, KonditionFilterParameter filterParameter, ErweiterteRabattParameter aktuelleKonditionen)
        {
            var dispoEkKondPositionen = _BpagService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerBpag(filterParameter.BestellNr));
            if (dispoEkKondPositionen == null || !dispoEkKondPositionen.Any())
            {
                return new FehlerObjekt();
            }

            var auftragsBuchungen = _AuftragsBuchungDispoEkKonditionenWandler.Wandle(parameter, dispoEkKondPositionen);

            var akekKeys = dispoEkKondPositionen.Select(d => d.bpag_key_akez ?? 0).Distinct().ToList();
            var akeks = _AkekService.HoleFuerZuordnungen(parameter, akekKeys);
            var nuetzlicheAkeks = akeks.Where(k => k.akek_key_raba != 1).ToList();
            // Only the first key_raba 1 entry is used. If there is none, no order discount is
            // added, and the existing ones were already dropped above.
            var auftragsAkek = aktuelleKonditionen.AkekListe.FirstOrDefault(k => k.akek_key_raba == 1);
            if (auftragsAkek != null)
            {
                // Overwrites KeyAkez on the caller's object, not on a copy.
                auftragsAkek.KeyAkez =  akekKeys;
                nuetzlicheAkeks.Add(auftragsAkek);
            }

            return _BuchungskonditionenAktualisierer.AktualisiereBuchungenVonArtikelverwaltung(parameter, filterParameter.KeyLief, nuetzlicheAkeks, akekKeys, auftragsBuchungen);
        }

        private Akek _ErstelleNeuenAuftragrabattFuer(ServerParameter parameter, List<Int32> zuordnungen, ErweiterteZusatzrabatte zusatzRabatte)
        {
            var zuErgeben = new Akek();

            zuErgeben.akek_key_raba = 1;
            zuErgeben.akek_rabatt = zusatzRabatte.Auftragsrabatt;
            // Only the date part is kept. DatumsBereitsteller.Jetzt is read separately here and
            // for akek_editdat.
            zuErgeben.akek_datum_von = DatumsBereitsteller.Jetzt().Date;
            zuErgeben.RabattArt = string.Empty;
            zuErgeben.akek_aktiv = true;
            zuErgeben.akek_anfang = zusatzRabatte.AuftragsrabattAmAnfang;
            // Additive only for RabattSummierungsArt.Summierung; every other kind gives false.
            zuErgeben.akek_additiv = zusatzRabatte.SummierungsArtAuftrag == RabattSummierungsArt.Summierung;
            zuErgeben.akek_editor = parameter.Editor;
            zuErgeben.akek_editdat = DatumsBereitsteller.Jetzt().Date;
            zuErgeben.KeyAkez = zuordnungen;
            zuErgeben.Status = ElementStatus.Neu;

            return zuErgeben;
        }

        private IList<Filterkriterium> _ErstelleFilterFuerBpag(Int32 bestellNr)
        {
            // A single equality criterion on the bpag_bestnr column.
            return Filterkriterium.FilterkriterienFuer(Filtertyp.BwFiltertyp, Operator.Gleich, "bpag_bestnr", bestellNr);
        }
	}
}
