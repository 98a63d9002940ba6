/*
 * Books reservation reductions (DispoMinus) for selected supplier order details. The public entry
 * checks the call's parameters and stores them, then groups the details so that each group shares
 * order number, running number and branch key. For every group, a booking header is built from its
 * first entry. Its positions are loaded from the Bpag service using a filter built from that same
 * entry, and groups without positions are dropped. All remaining bookings go to the Dispo service
 * in one call with an empty DispoPlus list, and returned or thrown errors are reduced to a single
 * message for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;
using Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht
{
    public class DispoBuchenLieferantenBestellungDetails : IDispoBuchenLieferantenBestellungDetails
    {
        private readonly global::GlobaleDefinitionen.Interfaces.Buchungen.IDispoService _DispoImplementation;
        private readonly IBpagService _BpagImplementation;

        /// <summary>
        /// Per-call state: set by _PruefeUebernehmeParameter at the start of each booking call and
        /// read by the private helpers, so each call overwrites the values of the previous one.
        /// </summary>
        private ServerParameter _ServerParameter;
        private IList<LieferantenBestellungDetails> _BestellungDetails; 
        
        /// <summary>
        /// Wires up the concrete Dispo and Bpag implementations; the other constructor lets callers
        /// pass their own services.
        /// </summary>
        public DispoBuchenLieferantenBestellungDetails()
            : this(new DispoImplementation(), new ElvoNex.Implementationen.Buchungen.BpagImplementation())
        {
        }

        public DispoBuchenLieferantenBestellungDetails(global::GlobaleDefinitionen.Interfaces.Buchungen.IDispoService dispoImplementation,
            IBpagService bpagImplementation)

        {
            _DispoImplementation = dispoImplementation;
            _BpagImplementation = bpagImplementation;
        }

        /// <summary>
        /// On success the Dispo service's error object is returned unchanged. On any failure,
        /// including exceptions from validation or booking, the caller gets a new error object
        /// holding only the first message, or "Fehler" when that message is empty.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt BucheDispoMinusFuerAusgewaehlteAuftraege(ServerParameter serverParameter, IList<LieferantenBestellungDetails> bestellungDetails)
        {
            FehlerObjekt rueckgabe;
            try
            {
                _PruefeUebernehmeParameter(serverParameter, bestellungDetails);
                rueckgabe = _BucheDispoMinus();
            }
            catch (Exception ex)
            {
                // Logs with the user id when a server parameter has been stored in the field, and
                // with an empty string otherwise.
                LogSchreiber.SchreibeException(ex, _ServerParameter != null ? _ServerParameter.UserId : String.Empty, "IPOS");
                rueckgabe = new FehlerObjekt(ex.Message);
            }

            if (rueckgabe != null && rueckgabe.HatFehler())
            {
                // Only the first message is carried over, so any further messages from the booking
                // do not reach the caller.
                return new FehlerObjekt(!string.IsNullOrEmpty(rueckgabe.Fehlermeldungen[0].Fehlermeldung) ? rueckgabe.Fehlermeldungen[0].Fehlermeldung : "Fehler");
            }
            return rueckgabe;
        }

        private void _PruefeUebernehmeParameter(ServerParameter serverParameter, IList<LieferantenBestellungDetails> bestellungDetails)
        {
            // Rejects a null server parameter or detail list before any field is set; the
            // exception reaches the caller as a message through the catch in the public method. An
            // empty list passes and ends in the KeinePositionen error.
            if (serverParameter == null || bestellungDetails == null)
            {
                throw new Exception("Ein Parameter ist null");
            }

            _ServerParameter = serverParameter;
            _BestellungDetails = bestellungDetails;
        }

        private FehlerObjekt _BucheDispoMinus()
        {
            List<BuchungDispoMinus> buchungListe = new List<BuchungDispoMinus>();

            var gruppierteListe = _BestellungDetailsGruppiertNachAuftrag();
            foreach (var gruppe in gruppierteListe)
            {
                // Header fields come from the group's first entry; the positions loaded next
                // replace the empty list set in _ErstelleDispoMinus.
                var buchungsSatz = _ErstelleDispoMinus(gruppe);
                var positionen = _HoleBuchungDispoMinusPositions(gruppe);
                // A group for which the Bpag lookup finds nothing produces no booking.
                if (positionen != null && positionen.Any())
                {
                    buchungsSatz.Positionen = positionen;
                    buchungListe.Add(buchungsSatz);
                }
            }

            // Reached when the detail list is empty or no group found any positions.
            if (!buchungListe.Any())
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["KeinePositionen"]);
            }

            // DispoPlus is passed as an empty list, so only DispoMinus bookings are made, all in a
            // single call.
            var fs = _DispoImplementation.BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus>(), buchungListe);
            // A missing result or missing error object becomes a generic booking error; otherwise
            // the returned error object, with or without errors, is the result.
            if (fs == null || fs.Fehler == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["Ein_Fehler_bei_der_DispoMinus_Buchung"]);
            }
            return fs.Fehler;
        }

        private List<BuchungDispoMinusPosition> _HoleBuchungDispoMinusPositions(IEnumerable<LieferantenBestellungDetails> gruppe)
        {
            var bpagPositionsListe = new List<BuchungDispoMinusPosition>();
            // Take(1) means only the first entry's keys form the filter; all entries of a group
            // share the three filtered keys, so one query covers the group.
            foreach (var bestellung in gruppe.Take(1))
            {
                List<Filterkriterium> filters = _ErstelleFilterkriteriums(bestellung);

                var bpags = _BpagImplementation.HoleAlleFuerFilter(_ServerParameter, filters);
                if (bpags != null && bpags.Any())
                {
                    var positionsListe = _Positionliste(bpags);
                    bpagPositionsListe.AddRange(positionsListe);
                }
            }

            return bpagPositionsListe;
        }

        private static IEnumerable<BuchungDispoMinusPosition> _Positionliste(IEnumerable<Bpag> bpagListe)
        {
            // Each Bpag row becomes a position whose quantity is the ordered amount minus the
            // received amount, a missing received amount counting as zero, e.g. 10 ordered and 4
            // received gives 6. The projection is lazy and runs when AddRange consumes it.
            return bpagListe.Select(bpag => new BuchungDispoMinusPosition
            {
                PosRef = bpag.bpag_pos_ref,
                Menge = ((int)bpag.bpag_menge - (bpag.bpag_eing_menge.HasValue ? (int)bpag.bpag_eing_menge.Value : 0)),
                Bestellnummer = bpag.bpag_bestnr,
                LaufendeNummer = (int)bpag.bpag_lfd_nr
            });
        }

        private BuchungDispoMinus _ErstelleDispoMinus(IEnumerable<LieferantenBestellungDetails> gruppe)
        {
            // First() relies on the group being non-empty, which GroupBy ensures. KeyAgru and
            // KeyAaus are not grouping keys, so only the first entry's values are used.
            var bestellung = gruppe.First();
            return new BuchungDispoMinus
            {
                Parameter = _ServerParameter,
                Buchungsdatum = DatumsBereitsteller.Jetzt(),
                KeyAgru = bestellung.bpag_key_agru,
                KeyAaus = bestellung.bpag_key_aaus,
                KeyFili = bestellung.bpag_key_fili,
                Positionen = new List<BuchungDispoMinusPosition>()
            };
        }

        private List<Filterkriterium> _ErstelleFilterkriteriums(LieferantenBestellungDetails bestellung)
        {
            // Three equality filters on the Bpag table: order number (taken from bkop_bestnr),
            // running number and branch key, matching the grouping keys.
            return new List<Filterkriterium>
                {
                    new Filterkriterium
                    {
                        Filtertyp = Filtertyp.Tabelle,
                        Operator = Operator.Gleich,
                        Tabellenfeld = "bpag_bestnr",
                        Wert = bestellung.bkop_bestnr
                    },
                    new Filterkriterium
                    {
                        Filtertyp = Filtertyp.Tabelle,
                        Operator = Operator.Gleich,
                        Tabellenfeld = "bpag_lfd_nr",
                        Wert = bestellung.bpag_lfd_nr
                    },
                    new Filterkriterium
                    {
                        Filtertyp = Filtertyp.Tabelle,
                        Operator = Operator.Gleich,
                        Tabellenfeld = "bpag_key_fili",
                        Wert = bestellung.bpag_key_fili
                    }
                };
        }

        private IEnumerable<IGrouping<int, LieferantenBestellungDetails>> _BestellungDetailsGruppiertNachAuftrag()
        {
            // Groups by order number, then running number, then branch key, and flattens the
            // result so each group is one distinct combination of the three; the exposed key is
            // the branch key. ToList materializes the groups once.
            return _BestellungDetails.GroupBy(x => x.bkop_bestnr).SelectMany(x => x.GroupBy(y => y.bpag_lfd_nr).SelectMany(z => z.GroupBy(f => f.bpag_key_fili))).ToList();
        }

    }
}
