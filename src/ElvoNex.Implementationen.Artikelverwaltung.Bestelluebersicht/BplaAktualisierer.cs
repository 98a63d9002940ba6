/*
 * Builds Bpla records from dispo-plus bookings and saves or updates each one through the Bpla
 * service, tagged with a supplier order number, and deletes such records by order number.
 * Aktualisiere and Loesche first copy their arguments into instance fields, and the private steps
 * then read those fields instead of parameters, so an instance carries per-call state between its
 * own steps. Errors from every save are collected into one FehlerObjekt, which Aktualisiere
 * returns. A null or empty supplier order number makes both public methods return a fresh
 * FehlerObjekt without calling the service. InitialisiereDbZugriff only passes a database access
 * on to the service.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht
{
    public class BplaAktualisierer : IBplaAktualisierer
    {
        private readonly IBplaService _BplaService;
        /// <summary>
        /// Replaced by a new object at the start of each update run, so errors from an earlier run
        /// do not appear in the next result.
        /// </summary>
        private FehlerObjekt _Fehler;

        private ServerParameter _ServerParameter;
        private IList<IBuchung> _BuchungsListe;
        private string _LieferantenAuftragsNr;
        private int _BestellNummer;

        /// <summary>
        /// The parameterless constructor wires in the concrete BplaImplementation.
        /// </summary>
        public BplaAktualisierer()
            : this(new global::Implementationen.BplaImplementation())
        {
        }

        public BplaAktualisierer(IBplaService bplaService)
        {
            _BplaService = bplaService;
            _Fehler = new FehlerObjekt();
        }

        public void InitialisiereDbZugriff(IDbZugriff dbZugriff)
        {
            _BplaService.InitialisiereImplementation(dbZugriff);
        }

        public FehlerObjekt Aktualisiere(ServerParameter serverParameter, IList<IBuchung> buchungsListe, string lieferantenAuftragsNr)
        {
            _UebernehmeParameterFuerDieAktualisierung(serverParameter, buchungsListe, lieferantenAuftragsNr);
            // The check comes after the parameters are taken over, so a null server parameter or
            // null booking list still throws even when the supplier order number is empty.
            if(_IstLieferantenAuftragsNrLeer())
            {
                return new FehlerObjekt();
            }
            _Fehler = new FehlerObjekt();
            _ErzeugeBestellpositionenAusDenBuchungen();
            return _Fehler;
        }

        private void _UebernehmeParameterFuerDieAktualisierung(ServerParameter serverParameter, IList<IBuchung> buchungsListe, string lieferantenAuftragsNr)
        {
            _UebernehmeServerParameter(serverParameter);
            _UebernehmeBuchungsListe(buchungsListe);
            _UebernehmeLieferantenAuftragsNr(lieferantenAuftragsNr);
        }

        private bool _IstLieferantenAuftragsNrLeer()
        {
            return string.IsNullOrEmpty(_LieferantenAuftragsNr);
        }

        private void _ErzeugeBestellpositionenAusDenBuchungen()
        {
            var dispoPlusBuchungen = _FiltereDipoPlusBuchungenAus();
            // Only bookings with LfdNr above zero produce records; a booking with LfdNr 0 is
            // skipped together with all its positions.
            foreach (var buchung in dispoPlusBuchungen.Where(buchung => buchung.LfdNr > 0))
            {
                _ErzeugeBestellpositionenAus(buchung);
            }
        }

        private IList<IBuchungDispoPlus> _FiltereDipoPlusBuchungenAus()
        {
            // An exact type comparison, so types derived from BuchungDispoPlus are left out,
            // unlike OfType; the following Cast relies on BuchungDispoPlus implementing
            // IBuchungDispoPlus.
            var dispoPlusBuchungen = _BuchungsListe.Where(buchung => buchung.GetType() == typeof(BuchungDispoPlus)).ToList();
            return dispoPlusBuchungen.Cast<IBuchungDispoPlus>().ToList();
        }

        private void _ErzeugeBestellpositionenAus(IBuchungDispoPlus buchung)
        {
            foreach (var position in buchung.Positionen)
            {
                _ErzeugeBestellpositionenUndSpeichere(buchung, position);
            }
        }

        private void _ErzeugeBestellpositionenUndSpeichere(IBuchungDispoPlus buchung, BuchungDispoPlusPosition position)
        {
            // One record per position: the booking supplies order number, LfdNr, KeyAgru and
            // KeyAaus, and the position supplies KeyFili and PosRef.
            var bpla = new Bpla
            {
                bpla_mandant = _ServerParameter.Mandant,
                bpla_bestnr = buchung.Bestellnummer,
                bpla_lfd_nr = buchung.LfdNr,
                bpla_key_agru = buchung.KeyAgru,
                bpla_key_aaus = buchung.KeyAaus,
                bpla_key_fili = position.KeyFili,
                bpla_pos_ref = position.PosRef,
                bpla_auftragsnr_lieferant = _LieferantenAuftragsNr
            };

            // Errors are appended rather than ending the loop, so a failing position does not stop
            // later positions from being saved.
            _Fehler.AddRange(_BplaService.SpeichereOderAktualisiere(_ServerParameter, bpla, _ErzeugeFilter(bpla)));
        }

        /// <summary>
        /// The filter is built from the record itself, so the service looks the row up by all eight
        /// written fields, including the supplier order number.
        /// </summary>
        private List<Filterkriterium> _ErzeugeFilter(Bpla bpla)
        {
            return new List<Filterkriterium>
            {
                _ErzeugeFilterkriterium("bpla_mandant", _ServerParameter.Mandant),
                _ErzeugeFilterkriterium("bpla_bestnr", bpla.bpla_bestnr),
                _ErzeugeFilterkriterium("bpla_lfd_nr", bpla.bpla_lfd_nr),
                _ErzeugeFilterkriterium("bpla_key_agru", bpla.bpla_key_agru),
                _ErzeugeFilterkriterium("bpla_key_aaus", bpla.bpla_key_aaus),
                _ErzeugeFilterkriterium("bpla_key_fili", bpla.bpla_key_fili),
                _ErzeugeFilterkriterium("bpla_pos_ref", bpla.bpla_pos_ref),
                _ErzeugeFilterkriterium("bpla_auftragsnr_lieferant", bpla.bpla_auftragsnr_lieferant)
            };
        }

        private Filterkriterium _ErzeugeFilterkriterium(string tabellenFeld, object wert)
        {
            return new Filterkriterium
            {
                Filtertyp = Filtertyp.Alle,
                Operator = Operator.Gleich,
                Tabellenfeld = tabellenFeld,
                Wert = wert
            };
        }

        /// <summary>
        /// The supplier order number only gates the call; the deletion itself is requested by
        /// server parameter and order number alone.
        /// </summary>
        public FehlerObjekt Loesche(ServerParameter serverParameter, int bestellNummer, string lieferanatenAuftragsNr)
        {
            _UebernehmeParameterFuersLoeschen(serverParameter, bestellNummer, lieferanatenAuftragsNr);
            // Order number 0 returns an empty FehlerObjekt without deleting; negative numbers are
            // not caught here and reach the service.
            if(_IstBestellNummerGleichNull())
            {
                return new FehlerObjekt();
            }
            if(_IstLieferantenAuftragsNrLeer())
            {
                return new FehlerObjekt();
            }
            return _BplaService.LoescheFuer(_ServerParameter, _BestellNummer);
        }

        private bool _IstBestellNummerGleichNull()
        {
            return _BestellNummer == 0;
        }

        private void _UebernehmeParameterFuersLoeschen(ServerParameter serverParameter, int bestellNummer, string lieferantenAuftragsNr)
        {
            _UebernehmeServerParameter(serverParameter);
            _UebernehmeBestellNummer(bestellNummer);
            _UebernehmeLieferantenAuftragsNr(lieferantenAuftragsNr);
        }

        private void _UebernehmeServerParameter(ServerParameter serverParameter)
        {
            // Throws before the field is assigned, so the previous value stays in place.
            if(serverParameter == null)
            {
                throw new System.ArgumentNullException("serverParameter");
            }
            _ServerParameter = serverParameter;
        }

        private void _UebernehmeBestellNummer(int bestellNummer)
        {
            _BestellNummer = bestellNummer;
        }

        private void _UebernehmeLieferantenAuftragsNr(string lieferantenAuftragsNr)
        {
            _LieferantenAuftragsNr = lieferantenAuftragsNr;
        }

        private void _UebernehmeBuchungsListe(IList<IBuchung> buchungsListe)
        {
            if(buchungsListe == null)
            {
                throw new System.ArgumentNullException("buchungsListe");
            }
            _BuchungsListe = buchungsListe;
        }
    }
}
