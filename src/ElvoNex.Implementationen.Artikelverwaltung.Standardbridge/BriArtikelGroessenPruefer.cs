/*
 * Checks the sizes of a batch of bridge import rows and fills in their size data. Pruefe runs four
 * steps in fixed order. First it collects the distinct sizes. It then resolves them through the
 * size-range lookup and writes position reference and size-range data onto matching rows. Finally
 * it flags sizes repeated within a branch, and equal sizes that carry different manufacturer
 * GTINs. Each failed check writes its message onto every row of the batch. The distinct sizes live
 * in a field between steps, so concurrent calls on one instance would share it.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Suche;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Fabriken;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public class BriArtikelGroessenPruefer : IBriArtikelGroessenPruefer {
        private readonly IBridgeGroessengangErmittler _GroessengangErmittler;
        /// <summary>
        /// Distinct sizes of the current batch, rebuilt at the start of every Pruefe call and read
        /// by _PruefeGroessen.
        /// </summary>
        private List<string> _SuchGroessen;

        /// <summary>
        /// Obtains the size-range lookup from the factory when none is passed in.
        /// </summary>
        public BriArtikelGroessenPruefer():
            this(EdiFabrik.Invoke().Erzeuge<IBridgeGroessengangErmittler>()) {
        }

        public BriArtikelGroessenPruefer(IBridgeGroessengangErmittler groessengangErmittler) {
            _GroessengangErmittler = groessengangErmittler;
        }

        /// <summary>
        /// The order matters: the branch-uniqueness check returns early unless some row got a
        /// pos_ref, which only _PruefeGroessen assigns. The batch must not be empty, because
        /// _PruefeGroessen reads importZeilen[0].
        /// </summary>
        public void Pruefe(ServerParameter serverParameter, IList<Brie> importZeilen, IWinWaResourcenManager resourcenManager) {
            _ErstelleSuchgroessen(importZeilen);
            _PruefeGroessen(serverParameter, importZeilen, resourcenManager);
            _PruefeGroessenInDerFilialenAufEindeutigKeit(importZeilen, resourcenManager);
            _PruefeGleicheGroessenAufGLeicheGtins(importZeilen, resourcenManager);
        }

        private void _ErstelleSuchgroessen(IEnumerable<Brie> importZeilen) {
            _SuchGroessen = importZeilen.Select(x => x.Artikelgroesse).Distinct().ToList();
        }

        private void _PruefeGroessen(ServerParameter serverParameter, IList<Brie> importZeilen, IWinWaResourcenManager resourcenManager){
            // The first lookup uses the size range of the first row. A null result or a count
            // differing from the distinct sizes triggers a retry with an empty size range.
            // Example: sizes S, M and L where only two are found leads to the retry, and if that
            // also returns two, every row gets the not-found error.
            var ermittelteGroessen = _ErmittleArtikelgroessenFuer(serverParameter, importZeilen[0].brie_gg, _SuchGroessen);
            if (ermittelteGroessen == null || ermittelteGroessen.Count != _SuchGroessen.Count){
                ermittelteGroessen = _ErmittleArtikelgroessenFuer(serverParameter, string.Empty, _SuchGroessen);
            }

            // A partial match counts as failure, so either all distinct sizes are resolved or none
            // are written.
            if (ermittelteGroessen == null || !ermittelteGroessen.Any() || ermittelteGroessen.Count != _SuchGroessen.Count) {
                _TrageFehlerInDieImportzeilenEin(importZeilen, resourcenManager["GroessengangNichtGefunden"]);
                return;
            }

            _TrageGroessenInDieImportZeilenEin(importZeilen, ermittelteGroessen);
        }

        private IList<BriGroesseSuche> _ErmittleArtikelgroessenFuer(ServerParameter serverParameter, string groessengang, IList<string> groessen) {
            return _GroessengangErmittler.LadeGroessenFuer(serverParameter, groessengang, groessen);
        }

        private void _TrageGroessenInDieImportZeilenEin(IList<Brie> importZeilen, IEnumerable<BriGroesseSuche> groessen) {
            foreach (var groesse in groessen) {
                // Only rows still at pos_ref 0 are candidates, so a row claimed by an earlier
                // lookup result is not reassigned. A print-size match wins, and input or original
                // size is tried only when no row matched the print size.
                var zeilen = importZeilen.Where(x => x.brie_pos_ref == 0 && _VergleicheDruckGroessen(x.Artikelgroesse, groesse)).ToList();
                if (!zeilen.Any()){
                    zeilen = importZeilen.Where(x => x.brie_pos_ref == 0 && _VergleicheGroessen(x.Artikelgroesse, groesse)).ToList();
                }

                if (!zeilen.Any())
                    continue;

                _TrageGroesseInDieImportZeileEin(zeilen, groesse);
            }
        }

        private bool _VergleicheDruckGroessen(string vergleichGroesse, BriGroesseSuche groesse){
            return vergleichGroesse == groesse.druckgroesse;
        }

        private bool _VergleicheGroessen(string vergleichGroesse, BriGroesseSuche groesse) {
            return vergleichGroesse == groesse.eingabegroesse || vergleichGroesse == groesse.originalgroesse;
        }

        private void _TrageGroesseInDieImportZeileEin(IList<Brie> importZeilen, BriGroesseSuche groesse) {
            _TragePosRefInDieImportzeileEin(importZeilen, groesse);
            _TrageGroessengangInDieImportzeileEin(importZeilen, groesse);
        }

        private void _TragePosRefInDieImportzeileEin(IEnumerable<Brie> importZeilen, BriGroesseSuche groese) {
            // Sets brie_gg only when it is blank. The next step then overwrites brie_gg on the
            // same rows unconditionally.
            importZeilen.Each(x => {
                x.brie_pos_ref = groese.pos_ref;
                if (string.IsNullOrWhiteSpace(x.brie_gg))
                    x.brie_gg = groese.gg;
            });
        }

        private void _TrageGroessengangInDieImportzeileEin(IEnumerable<Brie> importZeilen, BriGroesseSuche groesse) {
            importZeilen.ToList().ForEach(x => {
                x.brie_fedasrefgg = groesse.refgg;
                x.brie_fedasherkunft = groesse.herkunft;
                x.brie_gg = groesse.gg;
            });
        }

        /// <summary>
        /// Marks every row passed in, not just the offending ones. It appends the message, sets the
        /// import status to error (stored as a byte) and flags the element as changed.
        /// </summary>
        private void _TrageFehlerInDieImportzeilenEin(IEnumerable<Brie> importsZeilen, string fehler) {
            importsZeilen.ToList().ForEach(zeile => {
                zeile.ErgaenzeFehlermeldung(fehler);
                zeile.brie_importstatus = (byte)ImportStatus.Fehler;
                zeile.Status = ElementStatus.Geaendert;
            });
        }

        private void _PruefeGroessenInDerFilialenAufEindeutigKeit(IList<Brie> importZeilen, IWinWaResourcenManager resourcenManager){
            // Nothing was resolved, for example after the size lookup failed, so there is no
            // branch data to compare.
            if (importZeilen.All(x => x.brie_pos_ref == 0)){
                return;
            }

            var doppelteGoessen = _ErmittleDoppelteGroessenInDenFilialen(importZeilen);
            if (!doppelteGoessen.Any()){
                return;
            }

            _ErstelleFehlerFuerDoppelteGroessen(importZeilen, doppelteGoessen, resourcenManager);
        }

        private List<string> _ErmittleDoppelteGroessenInDenFilialen(IEnumerable<Brie> importZeilen){
            List<string> doppelteGroessen = new List<string>();
            // Duplicates are counted per branch. M twice in one branch is reported, while M once
            // each in two branches is not. A size repeated in several branches enters the list
            // once per branch.
            var filialen = importZeilen.GroupBy(x => x.brie_filiale).ToList();
            foreach (var filiale in filialen){
                doppelteGroessen.AddRange(_ErmittleDoppelteGroessen(filiale.Select(pos => pos.Artikelgroesse)));
            }
            return doppelteGroessen;
        }

        private IEnumerable<string> _ErmittleDoppelteGroessen(IEnumerable<string> groessen){
            return groessen.GroupBy(groesse => groesse).Where(gruppe => gruppe.Count() > 1).Select(g => g.Key).ToList();
        }

        private void _ErstelleFehlerFuerDoppelteGroessen(IEnumerable<Brie> importZeilen, IList<string> listeDerDoppeltenGroessen, IWinWaResourcenManager resourcenManager){
            if (listeDerDoppeltenGroessen == null || !listeDerDoppeltenGroessen.Any()){
                return;
            }

            // Sorting and Distinct turn repeats from several branches into a single entry, e.g.
            // "L,M". TrimStart removes leading whitespace from the formatted message.
            var doppelteGroessen = string.Join(",", listeDerDoppeltenGroessen.OrderBy(x => x).Distinct());
            var fehlerMeldung = string.Format(resourcenManager["DieGroessenXSindMehrfachVorhanden"], doppelteGroessen);
            _TrageFehlerInDieImportzeilenEin(importZeilen, fehlerMeldung.TrimStart());
        }

        private void _PruefeGleicheGroessenAufGLeicheGtins(IEnumerable<Brie> importZeilen, IWinWaResourcenManager resourcenManager){
            // Grouped across all rows regardless of branch. Each row is compared with the first
            // row of its group, and each group key is added at most once.
            var gruppierteGroessen = importZeilen.GroupBy(x => x.Artikelgroesse).ToList();
            List<string> ungleichenGtinsUndGleichenGroessen = new List<string>();
            foreach (var gruppierteGroesse in gruppierteGroessen){
                if (gruppierteGroesse.Count() == 1)
                    continue;

                // Any row whose GTIN differs from the first row's marks the whole size as
                // conflicting.
                if (!gruppierteGroesse.All(x=> gruppierteGroesse.First().brie_hersteller_gtin == x.brie_hersteller_gtin))
                    ungleichenGtinsUndGleichenGroessen.Add(gruppierteGroesse.First().Artikelgroesse);
            }

            _ErstelleFehlerFuerGleicheGroessenMitUnterschiedlicherGtin(importZeilen, ungleichenGtinsUndGleichenGroessen, resourcenManager);
        }

        private void _ErstelleFehlerFuerGleicheGroessenMitUnterschiedlicherGtin(IEnumerable<Brie> importZeilen, IList<string> groessenMitUngleichenGtin, IWinWaResourcenManager resourcenManager){
            if (groessenMitUngleichenGtin == null || !groessenMitUngleichenGtin.Any()){
                return;
            }

            // No Distinct is needed here, since each size was added once per group.
            var doppelteGroessen = string.Join(",", groessenMitUngleichenGtin.OrderBy(x => x).ToList());
            var fehler = string.Format(resourcenManager["DieGroessenHabenUnterschiedlicheGtins"], doppelteGroessen);
            _TrageFehlerInDieImportzeilenEin(importZeilen, fehler.TrimStart());
        }
    }
}
