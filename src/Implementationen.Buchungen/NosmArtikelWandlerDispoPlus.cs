/*
 * Turns a list of articles plus a dispatch parameter into DispoPlus order bookings, one booking
 * per article that is not marked deleted. The public method validates its input and stores it in
 * instance fields, then fills more fields in order: the client record (Mans), the order head
 * (Bkop) looked up by order number, the article groups for all articles, and the current season.
 * Each article is then enriched with its product group, catalogue number, purchase conditions and
 * a condition key before being mapped to a booking with one position per booking quantity. The
 * private helpers read the fields set earlier, so the steps must run in this order. Any exception
 * is logged and yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using LogSchreiber = ElvoNex.LogSchreiber;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// Holds per-call data in mutable fields, so one instance carries state from one call to the
    /// next.
    /// </summary>
    public class NosmArtikelWandlerDispoPlus : INosmArtikelWandlerDispoPlus
    {
        private readonly IMansService _MansService;
        private readonly IAgruService _AgruImplementation;
        private readonly IAausService _AausService;
        private readonly IAkezService _AkezService;
        private readonly IAkekService _AkekService;
        private readonly IBkopService _BkopImplementation;
        private readonly ISaisImplementation _SaisImplementation;

        /// <summary>
        /// Loaded once and then reused; the fields below are overwritten on every call to
        /// WandleInBuchungDispoPlus.
        /// </summary>
        private Mans _Mans;
        private int _AktuelleSaisonkey;
        private ServerParameter _ServerParameter;
        private NosmDispoParameter _NosmDispoParameter;
        private IList<NosmArtikel> _ListeNosmArtikel;
        /// <summary>
        /// The first article of the input list; only its abes_mandant is used, to look up the
        /// client record.
        /// </summary>
        private NosmArtikel _NosmArtikel;
        private IEnumerable<Agru> _AgruListe;
        private readonly IWinWaResourcenManager _WinWaResourcenManager;

        public NosmArtikelWandlerDispoPlus() : this(new MansImplementation(), new AgruImplementation(), new AausImplementation(),
            new AkekImplementation(), new AkezImplementation(), new SaisImplementation(), new BkopImplementation())
        {
        }

        public NosmArtikelWandlerDispoPlus(IMansService mansService, IAgruService agruImplementation, IAausService aausService,
            IAkekService akekService, IAkezService akezService, ISaisImplementation saisImplementation, IBkopService bkopImplementation)
        {
            _MansService = mansService;
            _AgruImplementation = agruImplementation;
            _AausService = aausService;
            _AkezService = akezService;
            _AkekService = akekService;
            _SaisImplementation = saisImplementation;
            _BkopImplementation = bkopImplementation;
            _WinWaResourcenManager = new WinWaResourcenManager();
        }

        /// <summary>
        /// Lets WCF impersonate the caller when the client permits it.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<IBuchung> WandleInBuchungDispoPlus(ServerParameter serverParameter, IList<NosmArtikel> nosmArtikelListe,
            NosmDispoParameter nosmDispoParameter)
        {
            try
            {
                // The culture is set before validation so that the error texts fetched from the
                // resource manager use the caller's language; a null ServerParameter falls back to
                // an empty language string.
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter == null? string.Empty : serverParameter.Sprache);
                _PruefeUebernehmeServerparameter(serverParameter, nosmArtikelListe, nosmDispoParameter);
                // Needs _NosmArtikel, so it has to run after the parameters have been taken over.
                _ErmittleMans();
                // A missing order head becomes an empty Bkop, so its supplier, order number and
                // representative fields hold default values.
                var currentBkop = _HoleBkopAusAuftragsnummer(nosmDispoParameter.Auftragsnummer);

                var listeNosmArtikel = _ListeNosmArtikel.Where(x => x.Status != ElementStatus.Geloescht);
                // Where never returns an IList, so this materialises the filtered articles once;
                // they are enumerated twice, for the group lookup and for building bookings.
                var nosmArtikel = listeNosmArtikel as IList<NosmArtikel> ?? listeNosmArtikel.ToList();
                _LadeAgrusFuerArtikelListe(nosmArtikel);

                // Has to be set before the per-article steps, because the condition filter reads
                // _AktuelleSaisonkey.
                _AktuelleSaisonkey = _HoleAktuelleSaison();

                return nosmArtikel.Select(nosmArtikel1 => _HoleBenoetigteDatenUndErstelleBuchungDispoPlus(nosmArtikel1, currentBkop))
                    .Cast<IBuchung>().ToList();
            }
            catch (Exception ex)
            {
                // Validation failures, service errors and null results that cause dereferences all
                // end here and produce an empty list instead of an exception.
                LogSchreiber.SchreibeException(ex, _ServerParameter == null? string.Empty : _ServerParameter.UserId, "IPOS");
                return new List<IBuchung>();
            }
        }

        private void _ErmittleMans()
        {
            // Once a client record has been found, later calls on the same instance reuse it
            // without querying again; if none is found, the next call tries again.
            if (_Mans != null) return;

            var mans = _HoleMansDaten();
            if (mans == null) return;

            var firstMans = mans.FirstOrDefault();
            if (firstMans != null)
            {
                _Mans = firstMans;
            }
        }

        /// <summary>
        /// Filters the client table on the mandant of the first article.
        /// </summary>
        private IEnumerable<Mans> _HoleMansDaten()
        {
            var filterMandant = new Filterkriterium
            {
                Filtertyp = Filtertyp.Büro,
                Operator = Operator.Gleich,
                Tabellenfeld = "mans_Mandant",
                Wert = _NosmArtikel.abes_mandant
            };

            return _MansService.HoleAlleFuerFilter(_ServerParameter, new List<Filterkriterium> {filterMandant});
        }

        private IBuchungDispoPlus _HoleBenoetigteDatenUndErstelleBuchungDispoPlus(NosmArtikel nosmArtikel, Bkop currentBkop)
        {
            // The product group comes from the cached group list, while the catalogue number and
            // the conditions need service calls for every article.
            var warengruppe = _HoleWarengruppeAusAgruliste(nosmArtikel.abes_key_agru);
            var katalogNr = _HoleKatalognummer(nosmArtikel.abes_key_agru);

            var konditionsFilterParameter = _HoleKonditionFilterParameterFuerBuchungWandler(nosmArtikel.abes_key_agru, warengruppe, currentBkop);
            // Throws if the condition service returns null; the outer catch then turns the whole
            // call into an empty list.
            var keyAkez = _HoleKeyAkez(konditionsFilterParameter.AkekListe);

            return _ErstelleBuchungDispoPlus(nosmArtikel, currentBkop, katalogNr, warengruppe, keyAkez, konditionsFilterParameter);
        }

        private IBuchungDispoPlus _ErstelleBuchungDispoPlus(NosmArtikel nosmArtikel, Bkop currentBkop, string katalognummer, string warengruppe, int? akezKey,
            ErweiterteRabattParameter einkaufskonditionen)
        {
            var buchungDispoPlus = new BuchungDispoPlus();
            buchungDispoPlus.KeyAgru = nosmArtikel.abes_key_agru;
            buchungDispoPlus.KeyAaus = nosmArtikel.abes_key_aaus;
            buchungDispoPlus.Liefertermin = _NosmDispoParameter.Liefertermin;
            buchungDispoPlus.Bestellnummer = currentBkop.bkop_bestnr;
            // Without a client record the currency is an empty string.
            buchungDispoPlus.Waehrung = _Mans != null ? _Mans.mans_hauswaer : string.Empty;
            buchungDispoPlus.Katalognummer = katalognummer;
            buchungDispoPlus.KeyVert = currentBkop.bkop_key_vert;
            buchungDispoPlus.Warengruppe = warengruppe;

            buchungDispoPlus.Einkaufskonditionen = einkaufskonditionen;
            buchungDispoPlus.Parameter = _ServerParameter;
            buchungDispoPlus.Positionen = _ErzeugeBuchungDispoPlusPositionenFuerBuchungDispoPlus(nosmArtikel, akezKey);

            return buchungDispoPlus;
        }

        private List<BuchungDispoPlusPosition> _ErzeugeBuchungDispoPlusPositionenFuerBuchungDispoPlus(NosmArtikel nosmArtikel, int? akezKey)
        {
            var liste = new List<BuchungDispoPlusPosition>();

            // Every booking quantity becomes a position, zero quantities included; nothing is
            // filtered here.
            foreach (var positionen in nosmArtikel.Buchungsmengen)
            {
                var position = new BuchungDispoPlusPosition
                {
                    KeyFili = positionen.FiliKey,
                    PosRef = positionen.PosRef,
                    Menge = (int) positionen.Menge,
                    EkBrutto = !positionen.arek_brutto.HasValue ? 0 : positionen.arek_brutto.Value,
                    EkNetto = !positionen.arek_netto.HasValue ? 0 : positionen.arek_netto.Value,
                    VkAktBrutto = positionen.arvk_vk_akt,
                    VkSollBrutto = !positionen.arvk_vk_soll.HasValue ? 0 : positionen.arvk_vk_soll.Value,
                    Referenz = null,
                    KeyAkez = akezKey,
                    EkLief = !positionen.arek_ek_lief.HasValue ? 0 : positionen.arek_ek_lief.Value,
                    Kurs = !positionen.arek_kurs.HasValue ? 0 : positionen.arek_kurs.Value
                };
                liste.Add(position);
            }
            return liste;
        }

        /// <summary>
        /// Builds the condition filter from the article's group, the order head, the season and the
        /// delivery date, and returns whatever the condition service computes for it.
        /// </summary>
        private ErweiterteRabattParameter _HoleKonditionFilterParameterFuerBuchungWandler(int keyAgru, string warengruppe, Bkop currentBkop)
        {
            var konditionsFilterparameter = new KonditionFilterParameter
            {
                AktuelleSaison = _AktuelleSaisonkey,
                KeyLief = currentBkop.bkop_key_lief,
                BestellNr = currentBkop.bkop_bestnr,
                Bestelleigenschaft = currentBkop.bkop_beig,
                KeyAgru = keyAgru,
                Warengruppe = warengruppe,
                Liefertermin = _NosmDispoParameter.Liefertermin
            };

            var erweiterteRabattParameter = _AkekService.HoleRabattkalkulationFuer(_ServerParameter, konditionsFilterparameter);

            return erweiterteRabattParameter;
        }

        private int? _HoleKeyAkez(IList<Akek> akekListe)
        {
            // The key is read from the call's EingefuegterSchluessel; a null result, a reported
            // error or an empty key all give null.
            var result = _AkezService.ErstelleZuordnungenFuerKonditionen(_ServerParameter, akekListe);

            if (result == null || result.HatFehler() || string.IsNullOrEmpty(result.EingefuegterSchluessel))
            {
                return null;
            }

            // Convert.ToInt32 throws on a non-numeric key, which the outer catch handles.
            return Convert.ToInt32(result.EingefuegterSchluessel);
        }

        private string _HoleWarengruppeAusAgruliste(int keyAgru)
        {
            var ergebnis = string.Empty;
            if (_AgruListe == null) return ergebnis;

            // Returns the product group of the first group record whose key matches, or an empty
            // string if the list was not loaded or has no match.
            foreach (var agru in _AgruListe.Where(agru => agru.agru_key_agru == keyAgru))
            {
                ergebnis = agru.agru_warengrp;
                break;
            }

            return ergebnis;
        }

        private void _LadeAgrusFuerArtikelListe(IEnumerable<NosmArtikel> nosmArtikelListe)
        {
            var filter = _Filterkriterien(nosmArtikelListe);
            _AgruListe = _AgruImplementation.HoleAlleFuerFilter(_ServerParameter, filter);
        }

        private List<Filterkriterium> _Filterkriterien(IEnumerable<NosmArtikel> nosmArtikelListe)
        {
            // Adds one criterion per article, so articles that share a group key produce duplicate
            // criteria.
            return nosmArtikelListe.Select(nosmArtikel => new Filterkriterium
            {
                Filtertyp = Filtertyp.Artikel, 
                Operator = Operator.Gleich, 
                Tabellenfeld = "agru_key_agru", 
                Wert = nosmArtikel.abes_key_agru
            }).ToList();
        }

        private int _HoleAktuelleSaison()
        {
            var aktuelleSaison = _SaisImplementation.ErmittleSaisonBeiNeuanlage(_ServerParameter);
            if (aktuelleSaison != null)
            {
                // Without a season for new records the key is 0.
                return aktuelleSaison.sais_key_saison;
            }

            return 0;
        }

        private string _HoleKatalognummer(int keyAgru)
        {
            IList<Filterkriterium> filter = new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Büro,
                    Tabellenfeld = "aaus_key_agru",
                    Operator = Operator.Gleich, 
                    Wert = keyAgru
                }
            };
            var aaus = _AausService.HoleAlleFuerFilter(_ServerParameter, filter);
            if (aaus == null)
            {
                return string.Empty;
            }

            // The service result is searched again for the exact group key, and the catalogue
            // number of the first match is returned; no match or a null result gives an empty
            // string.
            var artikelNummer = aaus.FirstOrDefault(x => x.aaus_key_agru == keyAgru);
            if (artikelNummer != null)
            {
                return artikelNummer.aaus_katalognr;
            }

            return string.Empty;
        }

        private Bkop _HoleBkopAusAuftragsnummer(string auftragsnummer)
        {
            var currentBkop = _BkopImplementation.HoleBkopFuer(_ServerParameter, auftragsnummer);

            return currentBkop ?? new Bkop();
        }

        private void _PruefeUebernehmeServerparameter(ServerParameter serverParameter, IList<NosmArtikel> listeNosmArtikel, NosmDispoParameter nosmDispoParameter)
        {
            // The three checks run in order and throw on the first failure; the caller's catch
            // logs it and returns an empty list.
            if (serverParameter == null)
            {
                throw new Exception(_WinWaResourcenManager["ServerParameterNichtGesetzt"]);
            }
            if (nosmDispoParameter == null || string.IsNullOrEmpty(nosmDispoParameter.Auftragsnummer))
            {
                throw new Exception(_WinWaResourcenManager["Die_Auftragsnummer_darf_nicht_leer_sein"]);
            }
            if (listeNosmArtikel == null || !listeNosmArtikel.Any())
            {
                throw new Exception(_WinWaResourcenManager["EsWurdenKeineArtikelGefunden"]);
            }

            // Fields are only assigned after all checks pass; a failed call leaves the values from
            // an earlier call in place.
            _ServerParameter = serverParameter;
            _NosmDispoParameter = nosmDispoParameter;
            _ListeNosmArtikel = listeNosmArtikel;
            _NosmArtikel = listeNosmArtikel.FirstOrDefault();
        }
    }
}
