/*
 * Automatically creates articles for one Brik and books their initial stock. The records to import
 * are fetched first, up to _MaxAnzahlSpeicherungen times the saver's AnzahlArtikelProImport. They
 * are grouped by brie_key_agru. A group that matches an existing article only gets an error
 * status. Any other group may get article creation parameters and stock bookings, and the lists
 * gathered so far are saved after each such group. A final save writes every record's status. If
 * records are still waiting, the method then raises an error so the caller learns how many remain.
 * Any exception becomes the returned Ergebnis through the base class's handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using ElvoNex;
using ElvoNex.Resourcen;

namespace Implementationen
{
    /// <summary>
    /// Die Implementation für die Logik für den autombatischen Artikelanlage
    /// </summary>
    public class AutoBridgeArtikelAnlageImplementation : BehandleErgebnisExceptionBasis, IAutoBridgeArtikelAnlageImplementation
    {
        /// <summary>
        /// Caps one run. Multiplied by the saver's AnzahlArtikelProImport, it limits how many
        /// records ErmittleWerte fetches: with 20 articles per import, at most 50 * 20 = 1000.
        /// </summary>
        private const int _MaxAnzahlSpeicherungen = 50;
        private readonly IAutoBridgeArtikelAnlageWerteErmittler _AutoBridgeArtikelAnlageWerteErmittler;
        private readonly IAutoBridgeBestandErzeuger _AutoBridgeBestandErzeuger;
        private readonly IArtikelSucheService _ArtikelSucheImplementation;
        private readonly IAutoBridgeArtikelSpeicherer _AutoBridgeArtikelSpeicherer;
        private readonly IBrieArtikelErzeugerParameterErzeuger _BrieArtikelErzeugerParameterErzeuger;
        /// <summary>
        /// Created here rather than injected; its culture is set at the start of every
        /// LegeArtikelAn call.
        /// </summary>
        private readonly WinWaResourcenManager _ResourcenManager;

        /// <summary>
        /// Initialisiert die Klasse <see cref="AutoBridgeArtikelAnlageImplementation"/>
        /// </summary>
        public AutoBridgeArtikelAnlageImplementation()
            : this(  new AutoBridgeArtikelAnlageWerteErmittler(), 
                     new ArtikelSucheImplementation(),
                     new AutoBridgeArtikelSpeicherer(), 
                     new AutoBridgeBestandErzeuger(),
                     new BrieArtikelErzeugerParameterErzeuger())
        {
        }

        /// <summary>
        /// Initialisiert die Klasse <see cref="AutoBridgeArtikelAnlageImplementation"/>
        /// </summary>
        public AutoBridgeArtikelAnlageImplementation(IAutoBridgeArtikelAnlageWerteErmittler autoBridgeArtikelAnlageWerteErmittler,
                                                     IArtikelSucheService artikelSucheService,
                                                     IAutoBridgeArtikelSpeicherer autoBridgeArtikelSpeicherer,
                                                     IAutoBridgeBestandErzeuger autoBridgeBestandErzeuger,
                                                     IBrieArtikelErzeugerParameterErzeuger brieArtikelErzeugerParameterErzeuger)
        {
            _AutoBridgeArtikelAnlageWerteErmittler = autoBridgeArtikelAnlageWerteErmittler;
            _ArtikelSucheImplementation = artikelSucheService;
            _AutoBridgeArtikelSpeicherer = autoBridgeArtikelSpeicherer;
            _AutoBridgeBestandErzeuger = autoBridgeBestandErzeuger;
            _BrieArtikelErzeugerParameterErzeuger = brieArtikelErzeugerParameterErzeuger;
            _ResourcenManager = new WinWaResourcenManager();
        }

        /// <summary>
        /// Legt die Artikel über die BridgeGruppen-Kennung legt die Artikel an, und erstellt Bestände für die Standardbridge an
        /// </summary>
        /// <param name="serverParameter">Der <see cref="ServerParameter"/></param>
        /// <param name="brik">Der <see cref="Brik"/>, welcher verarbeitet werden soll.</param>
        /// <returns>Gibt ein <see cref="Ergebnis"/> zurück.</returns>
        public Ergebnis LegeArtikelAn(ServerParameter serverParameter, Brik brik)
        {
            try
            {
                // Set first so every resource text used later comes in the caller's language.
                _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                // Must run before grouping, because it fills AnzulegendeArtikel and hands the
                // branch list to the stock generator.
                _ErmittleWerteUndInitialisere(serverParameter, brik.brik_key_brik);

                var brieGruppen = _GruppiereAnhandKeyAgru(_AutoBridgeArtikelAnlageWerteErmittler.AnzulegendeArtikel);
                // Both lists are filled by side effect in _VerarbeiteBrieArtikeldaten and then
                // passed unchanged to the final save.
                var listeBrieArtikelErzeugerParameter = new List<BrieArtikelErzeugerParameter>();
                var zuSpeicherndeBrieGruppe = new List<Brie>();
                _VerarbeiteBrieArtikeldaten(serverParameter, brieGruppen, zuSpeicherndeBrieGruppe, listeBrieArtikelErzeugerParameter);
                
                // Alle Datensätze speichern um Ergebnisse (Fehlermeldungen) zu schreiben
                _AutoBridgeArtikelSpeicherer.SpeichereListen(serverParameter, listeBrieArtikelErzeugerParameter, zuSpeicherndeBrieGruppe, _AutoBridgeBestandErzeuger.ZugaengeAbgaenge);

                // Runs after everything is saved, so a run cut off by the limit keeps its work but
                // still returns a failure carrying the remaining count.
                _ErmittleNochZuVerarbeitendeArtikel(serverParameter, brik.brik_key_brik);

                return Ergebnis.Erfolg();
            }
            catch (Exception ex)
            {
                // Also receives the ErgebnisException that _ErstelleArtikel rethrows and the
                // remaining-count error from _ErmittleNochZuVerarbeitendeArtikel.
                return _BehandleException(serverParameter, ex);
            }
        }

        private void _ErmittleNochZuVerarbeitendeArtikel(ServerParameter serverParameter, int keyBrik)
        {
            // The count is formatted with "N0", so 1234 appears with a group separator, for
            // example "1,234", depending on the current culture.
            var anzahl = _AutoBridgeArtikelAnlageWerteErmittler.ErmittleAnzahlNochZuVerarbeitendeArtikel(serverParameter, keyBrik);
            if (anzahl > 0)
            {
                throw new ErgebnisFehler(new FehlerObjekt(string.Empty, string.Format(_ResourcenManager["EsSindNochXArtikelZuVerarbeiten"], anzahl.ToString("N0")), FehlerNummer.MaximaleAnzahlSaetzeErreicht));
            }
        }

        private void _VerarbeiteBrieArtikeldaten(ServerParameter serverParameter, IEnumerable<IGrouping<int, Brie>> brieArtikeldaten, List<Brie> zuSpeicherndeBrieGruppe, List<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter)
        {
            foreach (var brieGruppe in brieArtikeldaten)
            {
                _VerarbeiteBrieGruppe(serverParameter, zuSpeicherndeBrieGruppe, brieGruppe, listeBrieArtikelErzeugerParameter);
            }
        }

        /// <summary>
        /// The group joins the save list before any check, so existing or failed records still have
        /// their changed status and message written.
        /// </summary>
        private void _VerarbeiteBrieGruppe(ServerParameter serverParameter,
                                          IList<Brie> zuSpeicherndeBrieGruppe,
                                          IGrouping<int, Brie> brieGruppe, 
                                          List<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter)
        {
            zuSpeicherndeBrieGruppe.AddRange(brieGruppe);

            // A matching existing article ends the work for this group: no creation parameters and
            // no stock bookings.
            if (_IstDerArtikelBereitsVorhandenUndAktualisiereGruppe(serverParameter, brieGruppe))
            {
                return;
            }

            _ErstelleArtikel(serverParameter, brieGruppe, listeBrieArtikelErzeugerParameter);
            // Saves the lists accumulated so far, including those from earlier groups, together
            // with all stock bookings collected up to now.
            _AutoBridgeArtikelSpeicherer.SpeichereArtikel(serverParameter, listeBrieArtikelErzeugerParameter, zuSpeicherndeBrieGruppe, _AutoBridgeBestandErzeuger.ZugaengeAbgaenge);
        }

        private void _ErmittleWerteUndInitialisere(ServerParameter serverParameter, int keyBrik)
        {
            if (serverParameter == null)
            {
                throw new ErgebnisUnerwarteterFehler("serverParameter");
            }

            // The limit passed here also decides whether _ErmittleNochZuVerarbeitendeArtikel later
            // finds leftovers.
            _AutoBridgeArtikelAnlageWerteErmittler.ErmittleWerte(serverParameter, keyBrik, _MaxAnzahlSpeicherungen * _AutoBridgeArtikelSpeicherer.AnzahlArtikelProImport);
            // Must precede any ErzeugeBestaende call, since the branch lookup there uses this
            // list.
            _AutoBridgeBestandErzeuger.Initialisere(_AutoBridgeArtikelAnlageWerteErmittler.ListeFilialen);
        }

        private void _ErstelleArtikel(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe, ICollection<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter)
        {
            try
            {
                // The group key is brie_key_agru, so the first record stands for the whole group
                // when the article key is resolved.
                var brie = brieGruppe.First();

                var keyAgru = _AutoBridgeArtikelAnlageWerteErmittler.ErmittleKeyAgru(serverParameter, brie);
                // Any other import status skips creation, and the group only gets stock bookings
                // for the resolved keyAgru.
                if (brie.brie_importstatus == 3) // Neuen Artikel erstellen
                {
                    var brieArtikelErzeugerParameter = _BrieArtikelErzeugerParameterErzeuger.Erzeuge(serverParameter, brieGruppe, keyAgru, _AutoBridgeArtikelAnlageWerteErmittler);
                    listeBrieArtikelErzeugerParameter.Add(brieArtikelErzeugerParameter);

                    // Marked as changed so the saver writes these records.
                    brieGruppe.Each(x => x.Status = ElementStatus.Geaendert);
                }

                _AutoBridgeBestandErzeuger.ErzeugeBestaende(serverParameter, keyAgru, brieGruppe);
            }
            catch (Exception ex)
            {
                var ergebnisException = ex as ErgebnisException;
                // Ordinary exceptions are logged and only fail this group, and processing of the
                // remaining groups continues.
                if (ergebnisException == null) // kein ErgebnisException
                {
                    LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                    _SetzeBrieDatenSaetzeAufFehlerhaft(brieGruppe, ex.Message);
                }
                else // ErgebnisException zum oberen Verarbeiten weiterwerfen
                {
                    // ErgebnisExceptions leave the loop and abort the whole run in LegeArtikelAn.
                    throw ergebnisException;
                }
            }
        }

        private void _SetzeBrieDatenSaetzeAufFehlerhaft(IEnumerable<Brie> brieDatenSatze, string fehlermeldung)
        {
            brieDatenSatze.Each(x =>
                                {
                                    x.brie_importstatus = (byte)ImportStatus.FehlerBeimSichern;
                                    x.ErgaenzeFehlermeldung(fehlermeldung);
                                    x.Status = ElementStatus.Geaendert;
                                });
        }

        /// <summary>
        /// A search hit alone is not enough: the result must also match the record's numbers in
        /// _ErmittleArtikelAnhandVedesAnrAusArtikelSucheUndAktualisiere.
        /// </summary>
        private bool _IstDerArtikelBereitsVorhandenUndAktualisiereGruppe(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe)
        {
            var artikel = _ErmittleArtikelAnhandArtikelnummern(serverParameter, brieGruppe);
            if (!artikel.Any())
            {
                return false;
            }

            return _ErmittleArtikelAnhandVedesAnrAusArtikelSucheUndAktualisiere(brieGruppe, artikel);
        }

        private List<ArtikelSuche> _ErmittleArtikelAnhandArtikelnummern(ServerParameter serverParameter, IEnumerable<Brie> brieGruppe)
        {
            var brie = brieGruppe.First();
            var suchergebnis = _ArtikelSucheImplementation.HoleSuchergebnisFuerVedes(serverParameter, brie.brie_anr, brie.brie_vedes_anr, brie.brie_hersteller_anr, brie.brie_key_lief);

            // A null search result is treated as no hits.
            return suchergebnis != null
                   ? suchergebnis.ToList()
                   : new List<ArtikelSuche>();
        }

        private bool _ErmittleArtikelAnhandVedesAnrAusArtikelSucheUndAktualisiere(IGrouping<int, Brie> brieGruppe, IEnumerable<ArtikelSuche> artikelListe)
        {
            var brie = brieGruppe.First();
            // && binds tighter than ||. A hit matches on equal VEDES supplier number, or on
            // article number when brie_anr is not blank. A blank brie_anr with differing VEDES
            // numbers never matches, even against an empty agru_anr.
            var artikel = artikelListe.FirstOrDefault(x => x.attr_vedes_lieferantenanr == brie.brie_vedes_anr || !string.IsNullOrWhiteSpace(brie.brie_anr) && brie.brie_anr == x.agru_anr);
            if (artikel == null)
            {
                return false;
            }

            _AktualisiereBrieGruppeAnhandArtikelSuche(artikel, brieGruppe);
            return true;
        }

        private void _AktualisiereBrieGruppeAnhandArtikelSuche(ArtikelSuche artikel, IEnumerable<Brie> brieGruppe)
        {
            foreach (var brie in brieGruppe)
            {
                // Copies the existing article's keys and matchcode into every record, then flags
                // them with KeyFehler and the "already exists" message.
                brie.brie_key_agru = artikel.agru_key_agru;
                brie.brie_key_aaus = (byte)artikel.aaus_key_aaus;
                brie.brie_matchcode = artikel.agru_matchcode;
                brie.brie_importstatus = (byte)ImportStatus.KeyFehler;
                brie.ErgaenzeFehlermeldung(_ResourcenManager["DerArtikelIstBereitsVorhanden"]);
                brie.Status = ElementStatus.Geaendert;
            }
        }

        private IEnumerable<IGrouping<int, Brie>> _GruppiereAnhandKeyAgru(IEnumerable<Brie> brieListe)
        {
            // ToList makes the grouping run once, so the later loop and any re-enumeration see the
            // same groups.
            return
                brieListe.GroupBy(b => b.brie_key_agru)
                         .ToList();
        }
    }
}
