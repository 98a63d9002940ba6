/*
 * Handles goods-receipt entry: it loads and saves the entry form's settings as JSON in a macro
 * entry, reads article rows for one KeyAgru/KeyAaus pair and branch, and books lists of entries as
 * goods receipts. Reading collapses all rows into one WeArtikeldaten, taking header fields from
 * the first row and adding one stock line per row. Booking turns each entry into a single-position
 * booking, using prices and, when an order number is set, the running number of a matching open
 * dispo. It hands all bookings to the goods-receipt service in one call, then reads that service's
 * result list to report which input indices were booked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Mapper.Wareneingang;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces;
using GlobaleDefinitionen.Abbildungen.Wareneingang;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;
using GlobaleDefinitionen.Interfaces.Wareneingang;
using Implementationen;
using Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    public class WeErfassungImplementation : ImplementationenBasis<WeErfassung, IWeErfassungMapper>, IWeErfassungService
    {
        /// <summary>
        /// Form name and label that together address the macro entry holding the serialized
        /// WeEinstellungen.
        /// </summary>
        private const string _Formular = "WeErfassung";
        private const string _Bezeichnung = "Einstellungen";

        private readonly IJsonSerialisierer _JsonSerialisierer;
        private readonly IMakroService _MakroService;
        private readonly IArtikelpreiseService _ArtikelpreiseService;
        private readonly IOffeneDisposService _OffeneDisposService;
        private readonly IWareneingangService _WareneingangService;

        /// <summary>
        /// Instance state shared by _UebernehmeArtikeldatenAus and _UebernehmeMengenAus: the first
        /// replaces it, the second fills its Bestaende, so they must run in that order. Each
        /// HoleArtikeldaten call on the same instance overwrites it.
        /// </summary>
        private WeArtikeldaten _WeArtikeldaten;

        /// <summary>
        /// Parameterless constructor wires the concrete implementations; the other constructor
        /// accepts any implementations of the same interfaces.
        /// </summary>
        public WeErfassungImplementation()
          : this(new WeErfassungMapper(), new JsonSerialisierer(), new MakroImplementation(), new ArtikelpreiseImplementation(), new OffeneDisposImplementation(), new WareneingangImplementation())
        {
        }

        public WeErfassungImplementation(IWeErfassungMapper mapper, IJsonSerialisierer jsonSerialisierer, IMakroService makroService, IArtikelpreiseService artikelpreiseService, IOffeneDisposService offeneDisposService, IWareneingangService wareneingangService)
          : base(mapper)
        {
            _JsonSerialisierer = jsonSerialisierer;
            _MakroService = makroService;
            _ArtikelpreiseService = artikelpreiseService;
            _OffeneDisposService = offeneDisposService;
            _WareneingangService = wareneingangService;
        }
        
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public WeEinstellungen HoleEinstellungen(ServerParameter parameter)
        {
            try
            {
                string serialisierteInfo = _MakroService.LadeMakroEintrag(parameter, _Formular, _Bezeichnung);

                // An empty or whitespace-only macro entry counts as no saved settings.
                if (string.IsNullOrWhiteSpace(serialisierteInfo))
                    return null;

                WeEinstellungen weEinstellungen = _JsonSerialisierer.DeSerialisiere<WeEinstellungen>(serialisierteInfo);

                return weEinstellungen;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers get null both when no settings
                // are stored and when loading or deserializing fails.
                LogSchreiber.SchreibeException(ex, parameter.UserId, "WeErfassungImplementation: WE-Einstellungen konnten nicht geladen werden");
            }

            return null;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public void SpeichereEinstellungen(ServerParameter parameter, WeEinstellungen einstellungen)
        {
            try
            {
                string serialisierteInfo = _JsonSerialisierer.Serialisiere(einstellungen);
                _MakroService.AktualisiereMakroEintrag(parameter, _Formular, _Bezeichnung, serialisierteInfo);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller is not told that saving did not happen.
                LogSchreiber.SchreibeException(ex, parameter.UserId, "WeErfassungImplementation: WE-Einstellungen konnten nicht gespeichert werden: " + einstellungen);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt SpeichereListe(ServerParameter parameter, IList<WeErfassung> liste)
        {
            try
            {
                return _SpeichereListe(parameter, liste);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "WeErfassungImplementation: Fehler beim Buchen der Wareneingänge.");
                // Rethrows after logging, so the caller still sees the booking failure with its
                // original stack.
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public WeArtikeldaten HoleArtikeldaten(ServerParameter parameter, int keyFili, int keyAgru, byte keyAaus)
        {
            try
            {
                // Rows are filtered by the two key criteria and limited to the given branch key.
                var weArtikeldaten = Mapper.HoleAlleFuerFilter(parameter, _ErstelleFilterkriterienAus(keyAgru, keyAaus), keyFili);
                return _Gruppiere(weArtikeldaten);
            }
            catch (Exception ex)
            {
                // On error an empty WeArtikeldaten is returned instead of null, so callers need no
                // null check.
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
                return new WeArtikeldaten();
            }
        }

        private IList<Filterkriterium> _ErstelleFilterkriterienAus(int keyAgru, byte keyAaus)
        {
            // Both criteria use StringIst with Gleich on their columns, passing the numeric keys
            // as values.
            return (new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.StringIst, Operator.Gleich, "agru_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.StringIst, Operator.Gleich, "aaus_key_aaus", keyAaus)
            });
        }

        private WeArtikeldaten _Gruppiere(IList<WeErfassung> liste)
        {
            // For null or empty input a fresh empty object is returned, and _WeArtikeldaten keeps
            // its previous value.
            if (liste == null || !liste.Any())
                return new WeArtikeldaten();

            // Header data comes only from the first row; the rows are expected to share it, and
            // any differences in later rows are ignored.
            _UebernehmeArtikeldatenAus(liste.First().WeArtikeldaten);
            _UebernehmeMengenAus(liste);

            return _WeArtikeldaten;
        }

        private void _UebernehmeArtikeldatenAus(WeArtikeldaten artikeldaten)
        {
            // Bestaende starts empty so that _UebernehmeMengenAus can append one line per row.
            _WeArtikeldaten = new WeArtikeldaten
            {
                Identnr = artikeldaten.Identnr,
                Modell = artikeldaten.Modell,
                LetzterWe = artikeldaten.LetzterWe,
                Hersteller = artikeldaten.Hersteller,
                Handelsmarke = artikeldaten.Handelsmarke,
                Herstellerartnr = artikeldaten.Herstellerartnr,
                Liefertermin = artikeldaten.Liefertermin,
                Bestaende = new ObservableCollection<VorgangBestand>(),
                KeyAgru = artikeldaten.KeyAgru,
                KeyAaus = artikeldaten.KeyAaus
            };
        }

        private void _UebernehmeMengenAus(IEnumerable<WeErfassung> liste)
        {
            foreach (WeErfassung erfasung in liste)
            {
                // One stock line per input row, in input order; Bestand and Dispo go through an
                // explicit int cast.
                _WeArtikeldaten.Bestaende.Add(new VorgangBestand
                {
                    KeyFili = erfasung.WeArtikeldaten.KeyFili,
                    PosRef = erfasung.WeArtikeldaten.PosRef,
                    Groesse = erfasung.WeArtikeldaten.Groesse,
                    Menge = (int)erfasung.WeArtikeldaten.Bestand,
                    Dispo = (int)erfasung.WeArtikeldaten.Dispo
                });
            }
        }

        private FehlerObjekt _SpeichereListe(ServerParameter parameter, IList<WeErfassung> liste)
        {
            // The order matters: all bookings are built first and booked in one call. Only after
            // that call does the service's result list hold the outcomes that
            // _TrageGebuchtePositionenEin reads.
            var buchungen = _ErstelleBuchungen(liste, parameter);
            var ergebnis = _WareneingangService.Buche(buchungen);
            // The returned FehlerObjekt is modified in place, with its EingefuegterSchluessel set
            // to the booked indices.
            _TrageGebuchtePositionenEin(ergebnis, liste);

            return ergebnis;
        }

        private IList<BuchungWareneingang> _ErstelleBuchungen(IEnumerable<WeErfassung> liste, ServerParameter parameter)
        {
            // Creates one booking per entry, in input order, and materializes the list so each
            // entry is processed exactly once.
            return liste.Select(we => _ErzeugeBuchungWareneingang(parameter, we)).ToList();
        }

        private BuchungWareneingang _ErzeugeBuchungWareneingang(ServerParameter parameter, WeErfassung we)
        {
            // Fixed choices for every booking: no printing, no UVP activation, no saison update,
            // no cancelling of remaining dispos, and dispos marked as already reconciled. Entry
            // and invoice dates keep only their date part.
            return new BuchungWareneingang
            {
                Parameter = parameter,
                Mandant = parameter.Mandant,
                Editor = (int)parameter.Editor,
                KeyAgru = we.KeyAgru,
                KeyAaus = we.KeyAaus,
                EingangsDatum = we.BuchungsDatum.Date,
                LieferscheinNr = we.Lieferscheinnummer,
                RechnungsNr = we.Rechnungsnummer,
                Rechnungsdatum = we.Rechnungsdatum?.Date,
                DisposNichtReduzieren = we.DisposNichtReduzieren,
                Beig = null,
                Valuta = we.Valuta,
                UvpAktivieren = false,
                RestDisposStornieren = false,
                SaisonFortSchreiben = false,
                DisposSindAbgeglichen = true,
                Positionen = _ErstelleBuchungspositionenAus(parameter, we),
                DruckeEtikett = false,
                DruckeKarteiKarte = false,
                DruckeLieferschein = false
            };
        }

        private IList<BuchungWareneingangPosition> _ErstelleBuchungspositionenAus(ServerParameter parameter, WeErfassung we)
        {
            // Prices and the running number are fetched for each entry separately, so a list of n
            // entries causes n price loads and up to n open-dispo loads.
            var preise = _ErmittleArtikelpreise(parameter, we);
            var lfdNr = _ErmittleLfdNr(parameter, we);  

            return (new List<BuchungWareneingangPosition>
            {
                new BuchungWareneingangPosition
                {
                    // KeyFiliBst is null when dispos must not be reduced, otherwise the entry's
                    // branch. A missing order number becomes 0, as do missing EK netto, EK brutto
                    // and VK soll. EkKosten is passed on unchanged.
                    KeyFili = we.KeyFili,
                    PosRef = we.PosRef,
                    BestNr = we.BestellNr ?? 0,
                    LfdNr = lfdNr,
                    KeyFiliBst = we.DisposNichtReduzieren ? null : (int?)we.KeyFili,
                    Menge = we.Menge,
                    EkNetto = preise.Ek.arek_netto ?? 0,
                    EkBrutto = preise.Ek.arek_brutto ?? 0,
                    VkAkt = we.VkAkt,
                    VkSoll = preise.Vk.arvk_vk_soll ?? 0,
                    EkKosten = preise.Ek.arek_kosten,
                    KeyDadk = 0,
                    KeyDadp = 0,
                    KeyWpag = 0,
                    KeyVert = null,
                    KeyAkez = 0
                }
            });
        }

        private PreisPosition _ErmittleArtikelpreise(ServerParameter parameter, WeErfassung we)
        {
            var preislisten = _ArtikelpreiseService.LadeArtikelpreise(parameter, we.KeyAgru, we.KeyAaus);
            // Loads all price lists for the KeyAgru/KeyAaus pair and selects the one for this
            // branch and position.
            return preislisten.ErmittleArtikelpreisFuer(we.KeyFili, we.PosRef);
        }

        private int _ErmittleLfdNr(ServerParameter parameter, WeErfassung we)
        {
            // Without an order number no dispo can match, so the running number is 0.
            if (!we.BestellNr.HasValue)
                return 0;

            var offeneDispos = _OffeneDisposService.HoleOffeneDispos(parameter, we.KeyAgru, we.KeyAaus);
            if (!offeneDispos.HatElemente())
                return 0;

            // A dispo matches only when order number, branch, both keys and PosRef are all equal;
            // the first match wins, and with no match the result falls back to 0.
            var posMiteLfdNr = offeneDispos.FirstOrDefault(
                x => x.bpag_bestnr.Equals(we.BestellNr) 
                && x.bpag_key_fili.Equals(we.KeyFili) 
                && x.bpag_key_agru.Equals(we.KeyAgru)
                && x.bpag_key_aaus.Equals(we.KeyAaus)
                && x.bpag_pos_ref.Equals(we.PosRef));

            return posMiteLfdNr?.bpag_lfd_nr ?? 0;
        }

        private void _TrageGebuchtePositionenEin(FehlerObjekt fehler, IList<WeErfassung> liste)
        {
            // With empty input, or when nothing was booked successfully, EingefuegterSchluessel is
            // left as the service set it.
            if (!liste.HatElemente())
                return;

            var buchungsergebnisListe = _ErmittleGebuchtePositionen();
            if (!buchungsergebnisListe.HatElemente())
                return;

            fehler.EingefuegterSchluessel = _ErmittleIndexpositionenDerBuchungen(buchungsergebnisListe, liste);
        }

        //nur die gebuchten Positionen ermitteln (keine Fehlschläge)
        private IList<IBuchungsergebnis> _ErmittleGebuchtePositionen()
        {
            // Reads the result list that the goods-receipt service holds after its last Buche
            // call, so this is only meaningful right after _SpeichereListe has booked.
            return _WareneingangService.BuchungsergebnisListe.Where(x => !x.Buchungsfehler.HatFehler()).ToList();
        }

        private string _ErmittleIndexpositionenDerBuchungen(IEnumerable<IBuchungsergebnis> gebuchtePositionen, IList<WeErfassung> liste)
        {
            var indexdesDurchfuehrbarenTransfers = new List<int>();

            foreach (var position in gebuchtePositionen)
            {
                indexdesDurchfuehrbarenTransfers.AddRange(_ErmittleIndexDerPosition(position, liste));
            }

            // One booking can match several entries and several bookings can match the same entry,
            // so duplicates are removed and the rest sorted. For example, matches 3, 0, 3 give the
            // string "0,3".
            indexdesDurchfuehrbarenTransfers = indexdesDurchfuehrbarenTransfers.Distinct().ToList();
            indexdesDurchfuehrbarenTransfers.Sort();

            return string.Join(",", indexdesDurchfuehrbarenTransfers.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        private IEnumerable<int> _ErmittleIndexDerPosition(IBuchungsergebnis position, IList<WeErfassung> liste)
        {
            // The cast requires every successful result to be a BuchungsergebnisWareneingang.
            var wareneingaenge = _ErmittleWareneingaenge(liste, ((BuchungsergebnisWareneingang)position).Buchung);

            if (wareneingaenge.HatElemente())
                return wareneingaenge.Select(liste.IndexOf).ToList();

            return new List<int>();
        }

        /// <summary>
        /// mehrere positionen können zum gleichen eintrag passen, da sind aber lfd nr, disponr oder waretyp anders
        /// </summary>
        private IList<WeErfassung> _ErmittleWareneingaenge(IEnumerable<WeErfassung> liste, IBuchungWareneingang buchung)
        {
            // Each booking built here holds exactly one position, so only the first position is
            // compared. The entry's Menge is converted to decimal to compare it with the
            // position's Menge, and the entry date is compared without its time of day.
            return liste.Where(x => 
                x.KeyFili.Equals(buchung.Positionen.First().KeyFili) &&
                x.KeyAgru.Equals(buchung.KeyAgru) &&
                x.KeyAaus.Equals(buchung.KeyAaus) &&
                x.PosRef.Equals(buchung.Positionen.First().PosRef) &&
                x.BuchungsDatum.Date.Equals(buchung.EingangsDatum) &&
                x.VkAkt.Equals(buchung.Positionen.First().VkAkt) &&
                ((decimal)x.Menge).Equals(buchung.Positionen.First().Menge))
                .ToList();
        }
    }
}
