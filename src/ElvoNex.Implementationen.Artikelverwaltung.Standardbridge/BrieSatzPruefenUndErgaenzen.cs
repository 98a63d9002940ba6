/*
 * Checks records that are still waiting for import and fills in their missing values. It does this
 * using lookup data that Initialisiere loads once into fields. InitialisiereImplementation hands
 * the database access to each service. Initialisiere then loads the standard season,
 * manufacturers, default settings rows, branch numbers and FEDAS settings, stopping at the first
 * failure. Bearbeite relies on those lists for each record: it checks the branch, resolves the
 * manufacturer and its default settings row, runs the checker, and fills season, colour, material
 * and product group. Every problem is appended to the record's message text and switches its
 * status to the failed value, which later steps keep.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using ElvoNex.Resourcen;
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Backend;
using GlobaleDefinitionen.Fabriken;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    /// <summary>
    /// State for the record being processed (_Brie, _Lein, _HerstellerKey) lives in fields that
    /// each Bearbeite call overwrites, so one instance handles one record at a time.
    /// </summary>
    public class BrieSatzPruefenUndErgaenzen : IBrieSatzPruefenUndErgaenzen {
        private readonly IBrieSatzPruefer _SatzPruefer;
        private readonly global::GlobaleDefinitionen.ILiefService _LiefImplementation;
        private readonly global::GlobaleDefinitionen.ILeinService _LeinImplementation;
        private readonly global::GlobaleDefinitionen.IFiliService _FiliImplemetation;
        private readonly IFedasEinstellungenLader _FedasEinstellungenLader;
        private readonly IBrieSaisonErmittler _BrieSaisonErmittler;
        private readonly IWinWaResourcenManager _ResourcenManager;

        /// <summary>
        /// _StandardSais and _StandardSaisKey start at -99 and become -1 when loading fails;
        /// _SetzeStandardSaison treats any negative value as "no standard season available".
        /// </summary>
        internal int _StandardSais;
        internal int _StandardSaisKey;
        internal IList<global::GlobaleDefinitionen.Lief> _Hersteller;
        internal IList<global::GlobaleDefinitionen.Lein> _Standardwerte;
        internal IList<decimal>  _FilialNummern;
        internal IList<global::GlobaleDefinitionen.Farb> _Farben;
        internal IList<global::GlobaleDefinitionen.Wgru> _Warengruppen;
        private Brie _Brie;
        private Lein _Lein;
        private ServerParameter _ServerParameter;
        /// <summary>
        /// Holds -1 when no manufacturer could be resolved; the value is written to brie_key_lief
        /// either way.
        /// </summary>
        private int _HerstellerKey;

        /// <summary>
        /// Builds the concrete services itself; the settings service comes from EdiFabrik rather
        /// than being constructed directly.
        /// </summary>
        public BrieSatzPruefenUndErgaenzen() : this(new BrieSatzPruefer(), new global::Implementationen.LiefImplementation(),
            EdiFabrik.Invoke().Erzeuge<ILeinService>(), new WinWaResourcenManager(), new BrieSaisonErmittler(),
            new FedasEinstellungenLader(), new global::Implementationen.FiliImplementation()) { }

        public BrieSatzPruefenUndErgaenzen(IBrieSatzPruefer pruefer, ILiefService liefImplementation,
            ILeinService leinImplementation, IWinWaResourcenManager resourcenManager,
            IBrieSaisonErmittler saisonErmittler, IFedasEinstellungenLader fedasEinstellungenLader,
            IFiliService filiService) {
                _SatzPruefer = pruefer;
                _LiefImplementation = liefImplementation;
                _LeinImplementation = leinImplementation;
                _FiliImplemetation = filiService;
                _ResourcenManager = resourcenManager;
                _BrieSaisonErmittler = saisonErmittler;
                _FedasEinstellungenLader = fedasEinstellungenLader;
                _StandardSais = -99;
                _StandardSaisKey = -99;
            }

        /// <summary>
        /// The culture is set before loading so that the resource texts used in error messages
        /// follow the request's language; the first loading error is returned unchanged.
        /// </summary>
        public FehlerObjekt Initialisiere(ServerParameter serverParameter) {
            _ServerParameter = serverParameter;
            _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            return _HoleDatenAusDerDb();
        }

        public void Bearbeite(ServerParameter serverParameter, Brie brie) {
            // Records with any other status are left untouched, so a record that has already
            // failed or been imported is not processed again.
            if (brie.brie_importstatus != (byte)ImportStatus.NochNichtImportiert)
                return;

            _ServerParameter = serverParameter;
            _Brie = brie;
            // The branch and manufacturer steps may already mark the record as failed, but
            // processing continues so that further messages are collected.
            _PruefeFiliale();
            _ErmittelStandardwerte();
            // An empty result means the checker found nothing; in that case only season and colour
            // are completed, and material and product group defaults are not applied.
            var fehler = _SatzPruefer.Pruefe(_ServerParameter, brie, _FedasEinstellungenLader.IstFedas);
            if (string.IsNullOrEmpty(fehler)) {
                _ErmittelSaison();
                _SetzeStandardFarbe();
                if (_FedasEinstellungenLader.IstFedas) {
                    // In FEDAS mode a record that passed the checker still fails when its product
                    // group is blank or not accepted by the FEDAS settings.
                    _SetzeFehlerUndStatus(!_FedasWarengruppenVorhanden()
                        ? string.Format(_ResourcenManager["DieWarengruppeXIstNichtVorhanden"], brie.brie_warengrp)
                        : string.Empty);
                }
                else {
                    _SetzeFehlerUndStatus(string.Empty);
                }
                brie.brie_importstatus = _SetzeAbschlussStatus();
                return;
            }
            // Checker reported errors: the season is determined, and without a default settings
            // row the method returns before the final status step, leaving the status as earlier
            // steps set it.
            _ErmittelSaison();
            if (_Lein == null)
                return;
            _SetzeDefaultWerte();

            // The checker runs again after the defaults are filled, so the first run's message is
            // discarded and only findings that remain after completion are recorded.
            _SetzeFehlerUndStatus(_SatzPruefer.Pruefe(_ServerParameter, brie, _FedasEinstellungenLader.IstFedas));

            brie.brie_importstatus = _SetzeAbschlussStatus();
        }

        /// <summary>
        /// A record without a branch, or with a number missing from the loaded list, gets an error;
        /// branch 0 always fails because _HoleFilialen drops it.
        /// </summary>
        private void _PruefeFiliale() {
            if (_Brie.brie_filiale == null) {
                _SetzeFehlerUndStatus(_ResourcenManager["Die_Filiale_ist_nicht_vorhanden"]);
                return;
            }
            decimal aktuelleFiliale = _Brie.brie_filiale.Value;
            if(!_FilialNummern.Contains(aktuelleFiliale))
                _SetzeFehlerUndStatus(string.Format(_ResourcenManager["FehlerBrieKeineFiliale"], aktuelleFiliale));
        }

        /// <summary>
        /// Any message from the season determination is recorded first; the standard season is then
        /// used only if the record still has none.
        /// </summary>
        private void _ErmittelSaison() {
            _SetzeFehlerUndStatus(_BrieSaisonErmittler.ErmittelSaison(_ServerParameter, _Brie));
            _SetzeStandardSaison();
        }

        public void InitialisiereImplementation(IDbZugriff dbZugriff) {
            _LiefImplementation.InitialisiereImplementation(dbZugriff);
            _LeinImplementation.InitialisiereImplementation(dbZugriff);
            _FiliImplemetation.InitialisiereImplementation(dbZugriff);
            _BrieSaisonErmittler.InitialisiereImplementation(dbZugriff);
            _FedasEinstellungenLader.InitialiesreDbZugriff(dbZugriff);
            _BrieSaisonErmittler.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Example: a record still at NochNichtImportiert ends with status 1, while one set to
        /// ErmittelnFehlgeschlagen keeps that value.
        /// </summary>
        private byte _SetzeAbschlussStatus() {
            return _Brie.brie_importstatus == (byte)ImportStatus.NochNichtImportiert
                ? (byte)1 : _Brie.brie_importstatus;
        }

        /// <summary>
        /// Fills season, colour, material and product group in this order, each only where the
        /// record leaves the value open.
        /// </summary>
        private void _SetzeDefaultWerte() {
            _SetzeStandardSaison();
            _SetzeStandardFarbe();
            _SetzeStandardMaterial();
            _SetzeStandardWgru();
        }

        /// <summary>
        /// An existing colour is kept; an empty one is taken from the default settings row, and an
        /// error is recorded when that row or its default colour is missing.
        /// </summary>
        private void _SetzeStandardFarbe() {
            if (!string.IsNullOrWhiteSpace(_Brie.brie_farb_farbe))
                return;

            if(_Lein == null || string.IsNullOrWhiteSpace(_Lein.lein_default_farb)) {
                _SetzeFehlerUndStatus(_ResourcenManager["EsIstKeineStandardFarbeGesetzt"]);
                return;
            }
            _Brie.brie_farb_farbe = _Lein.lein_default_farb;
        }

        /// <summary>
        /// Material is left alone when filled or when the checker reports a key for the material
        /// property; any exception becomes a record error instead of propagating.
        /// </summary>
        private void _SetzeStandardMaterial() {
            try {
                if (!string.IsNullOrWhiteSpace(_Brie.brie_matr_matr))
                    return;

                if (_SatzPruefer.HatDieEigenschaftEinenSchluessel(StandardbridgePruefer.PrueferMaterial))
                    return;

                if(_Lein == null || string.IsNullOrWhiteSpace(_Lein.lein_default_matr)) {
                    _SetzeFehlerUndStatus(_ResourcenManager["EsIstKeinStandardMaterialGesetzt"]);
                    return;
                }

                _Brie.brie_matr_matr = _Lein.lein_default_matr;
            } catch(Exception) {
                _SetzeFehlerUndStatus(_ResourcenManager["DasStandardMaterialkonntennichtgesetztwerden"]);
            }
        }

        private void _SetzeStandardWgru() {
            if (_FedasEinstellungenLader.IstFedas) {
                _SetzeStandardFedasWgru();
                return;
            }
            _SetzeStandardEasWgru();
        }

        /// <summary>
        /// Unlike the EAS path, an existing FEDAS product group that is blank or invalid is
        /// replaced by a fixed code, not only an empty one.
        /// </summary>
        private void _SetzeStandardFedasWgru() {
            try {
                if (_SatzPruefer.HatDieEigenschaftEinenSchluessel(StandardbridgePruefer.PrueferWarengruppe))
                    return;

                if (!_FedasWarengruppenVorhanden()) {
                    _Brie.brie_warengrp = "599999";
                }
            }
            catch (Exception) {
                _SetzeFehlerUndStatus(_ResourcenManager["DieStandardWarengruppekonntennichtgesetztwerden"]);
            }
        }

        /// <summary>
        /// Only an empty product group is filled, from the default settings row; a present value is
        /// kept even if wrong.
        /// </summary>
        private void _SetzeStandardEasWgru() {
            try {
                if (!string.IsNullOrWhiteSpace(_Brie.brie_warengrp))
                    return;

                if (_SatzPruefer.HatDieEigenschaftEinenSchluessel(StandardbridgePruefer.PrueferWarengruppe))
                    return;

                if (_Lein == null || string.IsNullOrWhiteSpace(_Lein.lein_default_wgru)) {
                    _SetzeFehlerUndStatus(_ResourcenManager["EsIstKeineStandardWarengruppeGesetzt"]);
                    return;
                }

                _Brie.brie_warengrp = _Lein.lein_default_wgru;
            }
            catch (Exception) {
                _SetzeFehlerUndStatus(_ResourcenManager["DieStandardWarengruppekonntennichtgesetztwerden"]);
            }
        }

        /// <summary>
        /// A FEDAS product group counts as present only if it is non-blank and the settings loader
        /// accepts it.
        /// </summary>
        private bool _FedasWarengruppenVorhanden() {
            return !string.IsNullOrWhiteSpace(_Brie.brie_warengrp)
                   && _FedasEinstellungenLader.IstFedasGueltig(_Brie.brie_warengrp);
        }

        /// <summary>
        /// Season and season key are set together, and only when the record has no season; a
        /// negative standard season produces an error instead.
        /// </summary>
        private void _SetzeStandardSaison() {
            if (_Brie.brie_sais_sais != null)
                return;

            if (_StandardSais < 0) {
                _SetzeFehlerUndStatus(_ResourcenManager["DieStandardSaisonkonntennichtgesetztwerden"]);
                return;
            }
            _Brie.brie_key_saison = _StandardSaisKey;
            _Brie.brie_sais_sais = _StandardSais;
        }

        /// <summary>
        /// Resolves the manufacturer by trying GLN, then manufacturer number, then short name,
        /// stopping at the first criterion that yields candidates; when several match,
        /// _ErmittelHerstellerAus picks one.
        /// </summary>
        private void _ErmittelHersteller() {
            try {
                IList<Lief> herst;
                _HerstellerKey = -1;

                // No GLN, number or name at all: an error is recorded and the key stays -1.
                if (_KeineHerstellenInfosInBrie()) {
                    _SetzeFehlerUndStatus(_ResourcenManager["EssindkeineHerstellerinformationenvorhanden"]);
                    return;
                }

                herst = _Hersteller.Where(x => x.lief_ilnummer == _PruefeHerstellerGln()).ToList();

                if (!herst.Any()) {
                    herst = _Hersteller.Where(x => x.lief_lief == _PruefeHerstellerNr()).ToList();
                }

                if (!herst.Any()) {
                    herst = _Hersteller.Where(x => x.lief_kurz.Trim() == _PruefeHerstellerBez(x)).ToList();
                }

                // Nothing matched: the key stays -1 without a message here; the default settings
                // lookup then falls back to the general row.
                if (!herst.Any()) return;
                _ErmittelHerstellerAus(herst);
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex);
                _HerstellerKey = -1;
            }
        }

        /// <summary>
        /// Both a missing number and 0 become -1, so such records are never matched by number 0.
        /// </summary>
        private decimal _PruefeHerstellerNr() {
            return _Brie.brie_hersteller_nr == 0 ? -1 : _Brie.brie_hersteller_nr ?? -1;
        }

        private string _PruefeHerstellerGln() {
            if (!string.IsNullOrEmpty(_Brie.brie_hersteller_gln))
                return _Brie.brie_hersteller_gln;
            return "xxxxxx";
        }

        /// <summary>
        /// The record's name is cut to the length of the supplier's trimmed short name, making this
        /// a prefix match. Example: "ABC Sport" against short name "ABC" compares "ABC" with "ABC"
        /// and matches; a name shorter than the short name is compared whole.
        /// </summary>
        private string _PruefeHerstellerBez(Lief lief) {
            if (!string.IsNullOrEmpty(_Brie.brie_hersteller_bez)) {
                if (_Brie.brie_hersteller_bez.Trim().Length <= lief.lief_kurz.Trim().Length)
                    return _Brie.brie_hersteller_bez.Trim();

                return _Brie.brie_hersteller_bez.Trim().Substring(0, lief.lief_kurz.Trim().Length);
            }
            return "xxxxxx";
        }

        /// <summary>
        /// A single candidate is taken directly. With several, exact GLN, then exact number, then
        /// exact untrimmed short name are tried; if none yields a positive key, the key stays -1.
        /// </summary>
        private void _ErmittelHerstellerAus(IList<Lief> herst) {
            if (herst.Count() == 1) {
                _HerstellerKey = herst.First().lief_key_lief;
                return;
            }

            if (!string.IsNullOrWhiteSpace(_Brie.brie_hersteller_gln)) {
                _SetzHerstellerKeyAus(herst.FirstOrDefault(x => x.lief_ilnummer == _Brie.brie_hersteller_gln));
            }
            if (_HerstellerKey == -1 && _Brie.brie_hersteller_nr != null) {
                _SetzHerstellerKeyAus(herst.FirstOrDefault(x => x.lief_lief == _Brie.brie_hersteller_nr));
            }
            if (_HerstellerKey == -1 && !string.IsNullOrWhiteSpace(_Brie.brie_hersteller_bez)) {
                _SetzHerstellerKeyAus(
                    herst.FirstOrDefault(x => x.lief_kurz == _Brie.brie_hersteller_bez));
            }
        }

        /// <summary>
        /// Null candidates and keys of 0 or below are ignored, leaving the previous key (-1) in
        /// place.
        /// </summary>
        private void _SetzHerstellerKeyAus(Lief lief) {
            if (lief != null) {
                if (lief.lief_key_lief > 0) {
                    _HerstellerKey = lief.lief_key_lief;
                }
            }
        }

        /// <summary>
        /// A manufacturer number of 0 counts as absent, just like null.
        /// </summary>
        private bool _KeineHerstellenInfosInBrie() {
            if (string.IsNullOrWhiteSpace(_Brie.brie_hersteller_gln) && (_Brie.brie_hersteller_nr ?? 0) == 0 &&
                string.IsNullOrWhiteSpace(_Brie.brie_hersteller_bez))
                return true;
            return false;
        }

        /// <summary>
        /// Rows for the resolved manufacturer and general rows with key 0 are candidates. Example:
        /// key 17 with rows for 17 and 0 picks 17; key -1 finds only key 0 rows and falls back to
        /// one of them.
        /// </summary>
        private void _ErmittelStandardwerte() {
            List<Lein> werte;
            try {
                _ErmittelHersteller();
                _Brie.brie_key_lief = _HerstellerKey;
                _Lein = null;

                werte = _Standardwerte.Where(x => x.lein_key_lief == _HerstellerKey || x.lein_key_lief == 0).ToList();

                if (!werte.Any()) {
                    _SetzeFehlerUndStatus(string.Format(_ResourcenManager["DieStandardwertefuerKeyLiefkonntennichtermitteltwerden"], _HerstellerKey));
                    return;
                }
                _Lein = werte.FirstOrDefault(x => x.lein_key_lief == _HerstellerKey);

                // For key 0 the first lookup already returned a general row, so the fallback is
                // needed only for other keys.
                if (_Lein == null && _HerstellerKey != 0) {
                    _Lein = werte.FirstOrDefault(x => x.lein_key_lief == 0);
                }

                if (_Lein != null) return;
                _SetzeFehlerUndStatus(_ResourcenManager["DieLieferanteneinstellungenkonntennichtausderDBermitteltwerden"]);
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex, "User", nameof(BrieSatzPruefenUndErgaenzen));
            }
        }

        /// <summary>
        /// Season, manufacturers, default settings, branches and FEDAS settings load in this order;
        /// after a failure the later lists keep their previous values.
        /// </summary>
        private FehlerObjekt _HoleDatenAusDerDb() {
            FehlerObjekt fehlerObjekt;
            fehlerObjekt = _HoleStandardSaison();
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            fehlerObjekt = _HoleHersteller();
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            fehlerObjekt = _HoleStandardwerte();
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            fehlerObjekt = _HoleFilialen();
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            fehlerObjekt = _HoleFedasEinstellungen();
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;

            return new FehlerObjekt();
        }

        /// <summary>
        /// Branch number 0 is excluded; a null result, an empty list or an exception each yield an
        /// error object.
        /// </summary>
        private FehlerObjekt _HoleFilialen() {
            try {
                var filialen = _FiliImplemetation.HoleAlle(_ServerParameter);
                if (filialen == null) {
                    return new FehlerObjekt(_ResourcenManager["DieFilialenKonntenNichtAusderDbErmitteltWerden"]);
                }
                _FilialNummern = filialen.Where(x => x.fili_fili != 0).Select(x => x.fili_fili).ToList();
                if (!_FilialNummern.Any()) {
                    return new FehlerObjekt(_ResourcenManager["EsSindKeineFilialenVorhanden"]);
                }
                return new FehlerObjekt();
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex);
            }
            return new FehlerObjekt(_ResourcenManager["DieFilialenKonntenNichtAusderDbErmitteltWerden"]);
        }

        /// <summary>
        /// The values are reset to -1 first, so a failed load leaves a negative standard season;
        /// without an error message the determiner's Saison and SaisonKey are read with .Value.
        /// </summary>
        private FehlerObjekt _HoleStandardSaison() {
            _StandardSais = -1;
            _StandardSaisKey = -1;
            string fehler = _BrieSaisonErmittler.HoleStandardSaison(_ServerParameter);

            if (!string.IsNullOrEmpty(fehler))
                return new FehlerObjekt(fehler);

            _StandardSais = _BrieSaisonErmittler.Saison.Value;
            _StandardSaisKey = _BrieSaisonErmittler.SaisonKey.Value;
            return new FehlerObjekt();
        }

        /// <summary>
        /// A null or empty manufacturer list is an error, as is any exception, which is also
        /// logged.
        /// </summary>
        private FehlerObjekt _HoleHersteller() {
            try {
                _Hersteller = _LiefImplementation.HoleAlleFuerArtikelImport(_ServerParameter);
                if (_Hersteller == null || !_Hersteller.Any()) {
                    return new FehlerObjekt(_ResourcenManager["DieHerstellerkonnteausderDBnichtermitteltwerden"]);
                }
                return new FehlerObjekt();
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex);
            }
            return new FehlerObjekt(_ResourcenManager["DieHerstellerkonnteausderDBnichtermitteltwerden"]);
        }

        private FehlerObjekt _HoleStandardwerte() {
            try {
                _Standardwerte = _LeinImplementation.HoleAlle(_ServerParameter);
                if (_Standardwerte == null || !_Standardwerte.Any()) {
                    return new FehlerObjekt(_ResourcenManager["DieStandardwertekonntennichtausderDBermitteltwerden"]);
                }
                return new FehlerObjekt();
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex);
            }
            return new FehlerObjekt(_ResourcenManager["DieStandardwertekonntennichtausderDBermitteltwerden"]);
        }

        private FehlerObjekt _HoleFedasEinstellungen() {
            return _FedasEinstellungenLader.Lade(_ServerParameter);
        }

        /// <summary>
        /// Blank texts are ignored. Any other text is appended and sets the failed status, which
        /// stays because _SetzeAbschlussStatus replaces only NochNichtImportiert.
        /// </summary>
        private void _SetzeFehlerUndStatus(string fehler) {
            if (string.IsNullOrWhiteSpace(fehler)) return;

            _Brie.ErgaenzeFehlermeldung(fehler);
            _Brie.brie_importstatus = (byte)ImportStatus.ErmittelnFehlgeschlagen;
        }
    }
}
