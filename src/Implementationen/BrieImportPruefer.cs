/*
 * Loads the import rows for one import key, groups them by manufacturer and article number, and
 * checks each group. Groups that pass the check and are unique get a shared negative placeholder
 * group key. Rows with import status 3 and a negative supplier key then get negative placeholder
 * supplier keys, matched by manufacturer GLN, then number, then name. These rows are marked
 * changed, and the whole list is saved. Empty results and save errors return a failure, and
 * exceptions go to the base class handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Resourcen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BrieImportPruefer : BehandleErgebnisExceptionBasis, IBrieImportPruefer
    {
        /// <summary>
        /// Next placeholder group key, shared by all runs on this instance. It is reset to -1 for
        /// each check and decremented after each group that receives it, so the groups get -1, -2,
        /// -3 and so on.
        /// </summary>
        private int _DummyKeyAgru;

        private readonly IBrieService _BrieImplementation;
        private readonly IBriArtikelPruefer _BriArtikelPruefer;
        private readonly IWinWaResourcenManager _ResourcenManager;
        private readonly IBrieArtikelnummerAufEindeutigkeitPruefer _BrieArtikelnummerAufEindeutigkeitPruefer;



        #region Konstruktoren

        /// <summary>
        /// Wires the concrete default collaborators. The other constructor lets callers substitute
        /// them.
        /// </summary>
        public BrieImportPruefer(): this(new BrieImplementation(), new BriArtikelPruefer(), new WinWaResourcenManager(), new BrieArtikelnummerAufEindeutigkeitPruefer())
        {
        }

        public BrieImportPruefer(IBrieService brieImplementation, IBriArtikelPruefer briArtikelPruefer, IWinWaResourcenManager resourcenManager, IBrieArtikelnummerAufEindeutigkeitPruefer brieArtikelnummerAufEindeutigkeitPruefer)
        {
            _BrieImplementation = brieImplementation;
            _BriArtikelPruefer = briArtikelPruefer;
            _BrieArtikelnummerAufEindeutigkeitPruefer = brieArtikelnummerAufEindeutigkeitPruefer;
            _ResourcenManager = resourcenManager;
        }

        #endregion




        #region Interface-Implementierte öffentliche Methoden

        public Ergebnis<List<Brie>> PruefeUndAktualisiereDaten(ServerParameter serverParameter, int keyBrik)
        {
            try
            {
                // Runs first so the failure messages below, and those of the uniqueness checker,
                // use the request's language.
                _InitialisiereResourcenManager(serverParameter);

                IList<Brie> alleArtikelnAusBrie = _HoleAlleArtikelnFuerEinenImport(serverParameter, keyBrik);

                if (alleArtikelnAusBrie == null || !alleArtikelnAusBrie.Any())
                {
                    return Ergebnis<List<Brie>>.Fehlschlag(_ResourcenManager["KeineDatenGefunden"]);
                }

                List<Brie> alleArtikelnAusBrieGeprueft = _PruefeBrieEigenschaftenUndSetzeKeyAgru(serverParameter, alleArtikelnAusBrie);

                if (alleArtikelnAusBrieGeprueft == null || !alleArtikelnAusBrieGeprueft.Any())
                {
                    return Ergebnis<List<Brie>>.Fehlschlag(_ResourcenManager["KeineDatenGefunden"]);
                }

                _AktualisiereBrieKeyLief(alleArtikelnAusBrieGeprueft);

                FehlerObjekt speichereErgebnis = _BrieImplementation.SpeichereListe(serverParameter, alleArtikelnAusBrieGeprueft);

                // A null save result counts as a failure with an empty message rather than as
                // success.
                if (speichereErgebnis == null || speichereErgebnis.HatFehler())
                {
                    return Ergebnis<List<Brie>>.Fehlschlag(speichereErgebnis == null ? string.Empty : speichereErgebnis.ToString());
                }

                return Ergebnis<List<Brie>>.Erfolg(alleArtikelnAusBrieGeprueft);
            }
            catch (Exception e)
            {
                return _BehandleTypedException<List<Brie>>(serverParameter, e);
            }
        }


        #endregion




        #region Interne Hilfsmethoden

        private void _InitialisiereResourcenManager(ServerParameter serverParameter)
        {
            _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            // Hands over the same manager instance after its culture has been set, so both classes
            // produce messages in one language.
            _BrieArtikelnummerAufEindeutigkeitPruefer.InitialisiereResourcenManager(_ResourcenManager);
        }

        private IList<Brie> _HoleAlleArtikelnFuerEinenImport(ServerParameter serverParameter, int brikKeyBrik)
        {
            var ergebnisses = _BrieImplementation.ErmittleAeanGeprueftDatenAnhandKeyBrik(serverParameter, brikKeyBrik);

            if (ergebnisses != null)
            {
                return ergebnisses.ToList();
            }

            // A null from the service becomes an empty list, which the caller reports as no data
            // found.
            return new List<Brie>();
        }

        private List<Brie> _PruefeBrieEigenschaftenUndSetzeKeyAgru(ServerParameter serverParameter, IList<Brie> brieListe)
        {
            IEnumerable<List<Brie>> gruppierteArtikeln = _GruppiereArtikelliste(brieListe);

            List<Brie> alleBrieelementeUnsortiert = new List<Brie>();

            _DummyKeyAgru = -1;

            foreach (var artikelliste in gruppierteArtikeln)
            {
                // Each group is added to the result whatever the outcome. Failed groups keep their
                // existing keys, and only fatal results are logged.
                Ergebnis pruefergebnis = _BriArtikelPruefer.Pruefe(serverParameter, artikelliste);

                if (pruefergebnis == null || pruefergebnis.FatalFehlerhaft())
                {
                    LogSchreiber.SchreibeLogEintrag(ElvoNex.LogLevel.Fehler, pruefergebnis == null ? "Prüfung liefert keine Antwort!" : pruefergebnis.Fehler.ToString(), serverParameter.UserId);
                }

                if (pruefergebnis != null && pruefergebnis.Erfolgreich())
                {

                    // Uniqueness is checked against the full loaded list, not only against this
                    // group.
                    bool artikelnummerIstEindeutig = _BrieArtikelnummerAufEindeutigkeitPruefer.Pruefe(artikelliste, brieListe);

                    if (artikelnummerIstEindeutig)
                    {
                        // Wenn der Artikel geprüft werden kann, dann tragen wir einen dummy Artikelschlüssel der Gruppe ein und setzen das AEAN-Kennzeichen
                        _TrageDummyArtikelSchluesselEin(artikelliste);
                    }
                }

                alleBrieelementeUnsortiert.AddRange(artikelliste);
            }

            return alleBrieelementeUnsortiert;
        }

        private IEnumerable<List<Brie>> _GruppiereArtikelliste(IEnumerable<Brie> alleArtikelnAusBrie)
        {
            // The anonymous key compares both values by value, so rows with the same manufacturer
            // and article number fall into one group.
            return alleArtikelnAusBrie.GroupBy(x => new { x.Hersteller, x.Artikelnummer }).Select(gruppe => gruppe.ToList()).ToList();
        }

        private void _TrageDummyArtikelSchluesselEin(List<Brie> importzeilen)
        {
            importzeilen.ForEach(x =>
            {
                x.brie_key_agru = _DummyKeyAgru;
                x.brie_key_aaus = 1;
            });

            // Decrements only after the whole group is stamped, so all rows of a group share one
            // key and the next group gets a distinct one.
            _DummyKeyAgru--;
        }

        private void _AktualisiereBrieKeyLief(IEnumerable<Brie> liste)
        {
            // Selects any negative supplier key. Rows below -1 are still marked changed, but the
            // search passes reassign only rows at exactly -1.
            List<Brie> brieZumAktualisieren = liste.Where(x => x.brie_key_lief < 0 && x.brie_importstatus == 3).ToList();

            // Each pass decrements before assigning, so the first placeholder is -2 and never
            // equals the unassigned marker -1.
            int keyLief = -1;

            if (!brieZumAktualisieren.Any())
            {
                return;
            }

            // The order sets priority, because each pass touches only rows still at -1. The
            // running key is passed along so placeholders stay distinct across passes. For
            // example, two distinct GLNs get -2 and -3, and a row found only by number then gets
            // -4.
            keyLief = _SucheLieferantenAnhandHerstellerGln(brieZumAktualisieren, keyLief);
            keyLief = _SucheLieferantenAnhandHerstellerNr(brieZumAktualisieren, keyLief);
            keyLief = _SucheLieferantenAnhandHerstellerBezeichnung(brieZumAktualisieren, keyLief);

            brieZumAktualisieren.Each(x => x.Status = ElementStatus.Geaendert);
        }

        private int _SucheLieferantenAnhandHerstellerGln(IList<Brie> brieliste, int keyLief)
        {
            List<string> alleGlns = brieliste.Where(x => x.brie_key_lief == -1 && !string.IsNullOrEmpty(x.brie_hersteller_gln))
                .Select(x => x.brie_hersteller_gln).Distinct().ToList();

            alleGlns.ForEach(x =>
            {
                keyLief--;
                // All rows still at -1 that share this GLN receive the same placeholder.
                brieliste.Where(y => y.brie_key_lief == -1 && x == y.brie_hersteller_gln).Each(z => z.brie_key_lief = keyLief);
            });

            return keyLief;
        }

        private int _SucheLieferantenAnhandHerstellerNr(IList<Brie> brieliste, int keyLief)
        {
            // Null numbers and numbers of zero or below are skipped, which leaves those rows for
            // the name pass.
            List<decimal?> alleNrn = brieliste.Where(x => x.brie_key_lief == -1 && x.brie_hersteller_nr.HasValue &&
                                                          x.brie_hersteller_nr > 0)
                .Select(x => x.brie_hersteller_nr).Distinct().ToList();

            alleNrn.ForEach(x =>
            {
                keyLief--;
                brieliste.Where(y => y.brie_key_lief == -1 && x == y.brie_hersteller_nr).Each(z => z.brie_key_lief = keyLief);
            });

            return keyLief;
        }

        private int _SucheLieferantenAnhandHerstellerBezeichnung(IList<Brie> brieliste, int keyLief)
        {
            // Takes every row still at -1, including those with null names. Rows with equal names,
            // including null names, share one key, so no row remains at -1 after this pass.
            List<string> alleNamen = brieliste.Where(x => x.brie_key_lief == -1)
                .Select(x => x.brie_hersteller_bez).Distinct().ToList();

            alleNamen.ForEach(x =>
            {
                keyLief--;
                brieliste.Where(y => y.brie_key_lief == -1 && x == y.brie_hersteller_bez)
                    .Each(z => z.brie_key_lief = keyLief);
            });

            return keyLief;
        }

        #endregion
    }
}
