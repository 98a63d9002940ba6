/*
 * Tests price module actions against the database, and in PmaRegelTests the rule classes on
 * in-memory data. Before each test, PmaTests seeds two articles with stock, sizes, branches and a
 * current price. Each instance also gets its own temporary folder, which Dispose deletes. Most
 * tests first save an action with _SpeichereAktion: it stores the header, takes the articles its
 * filter selects and saves them at 79.95. Closing, reporting and lookups then work on that saved
 * action 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>Preismodul-Aktionen: Artikel 100 (SN) mit Bestand in Filiale 7 (2 und -1) und 8 (5) unter der Preiszeile 10/0 zu 100.</summary>
    [Collection("Datenbank")]
    public class PmaTests : IDisposable
    {
        /// <summary>
        /// Selects Warengruppe SN, which only article 100 has.
        /// </summary>
        private const string _FilterSn = "{\"Filter\":[{\"Tabellenfeld\":\"agru_warengrp\",\"Operator\":\"=\",\"Wert\":\"SN\"}]}";
        /// <summary>
        /// The start lies ten days ahead, so an action saved with it is not expired. The field is
        /// static, so all tests in one run use the same date.
        /// </summary>
        private static readonly DateTime _Von = DateTime.Today.AddDays(10);
        /// <summary>
        /// A new GUID gives each test instance its own folder.
        /// </summary>
        private readonly string _Ordner = Path.Combine(Path.GetTempPath(), "elvonex-" + Guid.NewGuid().ToString("N"));
        private readonly PmaAktionImplementation _Service = new PmaAktionImplementation();

        public PmaTests()
        {
            Directory.CreateDirectory(_Ordner);
            // Article 100 has stock in branch 7 for size 42 (2, with 6 sold) and size 43 (-1), and
            // in branch 8 for size 42 (5); article 200 has 4 in branch 7. Both articles have a
            // price row under position 10 for branch 0.
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.arvk; DELETE FROM dbo.arek; DELETE FROM dbo.abes;
DELETE FROM dbo.grps; DELETE FROM dbo.fili; DELETE FROM dbo.lief; DELETE FROM dbo.trmk; DELETE FROM dbo.pmak; DELETE FROM dbo.pmap;
DELETE FROM dbo.pmvk; DELETE FROM dbo.etdj; DELETE FROM dbo.makro; DELETE FROM dbo.mand; DELETE FROM dbo.benu; DELETE FROM dbo.opti; DELETE FROM dbo.schl;
INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_bez, agru_warengrp, agru_key_lief, agru_trademark, agru_gg, agru_libez, agru_matchcode)
  VALUES (1, 100, '123456', 'Sneaker', 'SN', 5, 'TM', 'D', 'Runner', 4711), (1, 200, '654321', 'Boot', 'BO', 5, 'TM', 'D', 'Stiefel', 4712);
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe, aaus_bild_name) VALUES (1, 100, 1, 'SW', 'b1.png'), (1, 200, 1, 'BR', NULL);
INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab, arvk_vk_soll, arvk_vk_redu, arvk_mond)
  VALUES (1, 100, 1, 10, 0, '2020-01-01', 100, 0, 120), (1, 200, 1, 10, 0, '2020-01-01', 150, 0, 150);
INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_ek_waer, arek_ek_lief, arek_kurs, arek_netto, arek_brutto) VALUES (1, 100, 1, 10, '2020-01-01', 'EUR', 40, 1, 40, 50);
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_verkauft)
  VALUES (1, 7, 100, 1, 3, 2, 6), (1, 7, 100, 1, 4, -1, 0), (1, 8, 100, 1, 3, 5, 0), (1, 7, 200, 1, 3, 4, 0);
INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse, grps_druck) VALUES (1, 'D', 3, '42', '42'), (1, 'D', 4, '43', '43');
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 7, 17, 'Mitte'), (1, 8, 18, 'Nord');
INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz, lief_lief) VALUES (1, 5, 'Hersteller', 500);
INSERT INTO dbo.trmk VALUES (1, 'TM', 'Trademark');
INSERT INTO dbo.mand VALUES (1, 'Schuhhaus'); INSERT INTO dbo.benu VALUES (7, 'jdoe');");
        }

        public void Dispose()
        {
            // Deletes the folder together with the image written by the report test.
            Directory.Delete(_Ordner, true);
        }

        private static Pmak _NeuerKopf(string filter = _FilterSn)
        {
            // The action ends 30 days after its start.
            return new Pmak { Status = ElementStatus.Neu, pmak_mandant = 1, pmak_bez = "Winter", pmak_memo = "Rot", pmak_von = _Von, pmak_bis = _Von.AddDays(30), pmak_filter = filter };
        }

        /// <summary>Legt eine Aktion mit den gewaehlten Artikeln zum Preis 79.95 an (Status 5).</summary>
        private PmaAktion _SpeichereAktion(Pmak kopf)
        {
            // The header is saved first so that its key exists before the positions are selected.
            Assert.False(_Service.SpeichereKopf(Datenbank.Parameter, kopf).HatFehler());
            var positionen = _Service.HolePreismodulArtikel(Datenbank.Parameter, kopf).Daten.ToList();
            positionen.ForEach(x => { x.Status = ElementStatus.Neu; x.pmap_vk_neu = 79.95m; });
            var aktion = new PmaAktion { Kopf = kopf, Positionen = positionen };
            // The header is already stored, so the second save has to treat it as changed.
            kopf.Status = ElementStatus.Geaendert;
            Assert.False(_Service.SpeichereAktion(Datenbank.Parameter, aktion, 0).HatFehler());
            // The positions are then marked unchanged, as a fresh load reports them.
            positionen.ForEach(x => x.Status = ElementStatus.Unveraendert);
            return aktion;
        }

        [Fact]
        public void HolePreismodulArtikelWaehltNachFilterBestandsfilialeUndAbverkaufsquote()
        {
            // The second criterion limits stock to branch 7.
            var kopf = _NeuerKopf("{\"Filter\":[{\"Tabellenfeld\":\"agru_warengrp\",\"Operator\":\"=\",\"Wert\":\"SN\"},{\"Tabellenfeld\":\"abes_key_fili\",\"Operator\":\"IN\",\"Wert\":\"7\"}]}");
            // The key is set by hand and is expected back in pmap_key_pmak.
            kopf.pmak_key_pmak = 3;

            var ergebnis = _Service.HolePreismodulArtikel(Datenbank.Parameter, kopf);

            Assert.False(ergebnis.HatFehler(), ergebnis.ToString());
            var artikel = Assert.Single(ergebnis.Daten);
            // Expected values: stock 2 from size 42 in branch 7, and a new price that defaults to
            // the current 100. The calculation is 2.5 = 100 / 40 net purchase price. The
            // sell-through is 75 = 6 sold / (6 + 2) × 100.
            Assert.Equal(new object[] { 100, 3, 1, (short)10, 0, 2, 6m, 100m, 100m, 2.5m, 75m, 90m, "Hersteller", "42", "Trademark", ElementStatus.Unveraendert },
                new object[] { artikel.pmap_key_agru, artikel.pmap_key_pmak, artikel.pmap_key_pmap, artikel.pmap_pos_ref, artikel.pmap_key_fili, artikel.bestand,
                    artikel.abes_m_verkauft, artikel.arvk_vk_akt, artikel.pmap_vk_neu, artikel.pmap_kalkulation_neu, artikel.abverkaufsquote, artikel.profitability,
                    artikel.lief_kurz, artikel.grps_groesse, artikel.trmk_bez, artikel.Status });

            // Setting pmak_aq_von to 80, above this article's 75, leaves no article selected.
            kopf.pmak_aq_von = 80;
            Assert.Empty(_Service.HolePreismodulArtikel(Datenbank.Parameter, kopf).Daten);
        }

        [Fact]
        public void HolePreismodulArtikelMeldetEinenFehlerhaftenFilterUndLaeuftDanachWeiter()
        {
            var ergebnis = _Service.HolePreismodulArtikel(Datenbank.Parameter, _NeuerKopf("{\"Filter\":[{\"Tabellenfeld\":\"gibt_es_nicht\",\"Wert\":1}]}"));

            // An unknown field yields this error text and empty data instead of an exception.
            Assert.Equal("Fehler beim Artikel holen.", ergebnis.Fehler.Anzeigetext());
            Assert.Empty(ergebnis.Daten);
            // The next call with a valid filter works again.
            Assert.Single(_Service.HolePreismodulArtikel(Datenbank.Parameter, _NeuerKopf()).Daten);
        }

        [Fact]
        public void SpeichernUndAbschliessenSetzenDieAktionspreiseUndErstellenDenEtikettenDruckjob()
        {
            var aktion = _SpeichereAktion(_NeuerKopf());
            // After saving: key 1, number 1, status 5 and one position.
            Assert.Equal("1|1|5|1", Datenbank.Skalar("SELECT pmak_key_pmak || '|' || pmak_nummer || '|' || pmak_status || '|' || COUNT(pmap_key_pmap) FROM dbo.pmak JOIN dbo.pmap ON pmap_key_pmak = pmak_key_pmak GROUP BY pmak_mandant, pmak_key_pmak"));

            var fehler = _Service.SchliesseAktionAb(Datenbank.Parameter, aktion, 0, "A", true, false);

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // Closing moves the status to 7.
            Assert.Equal((short)7, Datenbank.Skalar("SELECT pmak_status FROM dbo.pmak"));
            var bis = _Von.AddDays(31).ToString("yyyy-MM-dd");
            // Closing writes two price rows for the action: 79.95 from the start date, and 0.00
            // from the day after the end (start + 31 days).
            Assert.Equal(_Von.ToString("yyyy-MM-dd") + ":79.95," + bis + ":0.00",
                Datenbank.Skalar("SELECT string_agg(arvk_ab || ':' || arvk_vk_redu, ',' ORDER BY arvk_ab) FROM dbo.arvk WHERE arvk_key_pmak = 1"));
            // One label job (number 1, type "A") holds one quantity per branch: 2 for branch 7 and
            // 5 for branch 8. The -1 row does not lower the branch 7 figure.
            Assert.Equal("1/7/A/7:2,8:5", Datenbank.Skalar("SELECT MIN(etdj_nummer) || '/' || MIN(etdj_userid) || '/' || MIN(etdj_etikettentyp) || '/' || string_agg(etdj_key_fili || ':' || etdj_menge, ',' ORDER BY etdj_key_fili) FROM dbo.etdj"));

            var vorhandene = Assert.Single(_Service.HolePreismodulVorhandeneAktionArtikel(Datenbank.Parameter, aktion.Kopf).Daten);
            // Here the stock is 6, the plain sum 2 - 1 + 5, and the old price 100 is reported next
            // to the new 79.95.
            Assert.Equal(new object[] { 1, 79.95m, 100m, 6 }, new object[] { vorhandene.pmap_key_pmap, vorhandene.pmap_vk_neu, vorhandene.arvk_vk_akt, vorhandene.bestand });
        }

        [Fact]
        public void DatumAendernKopierenUndLoeschenEinerAktion()
        {
            var aktion = _SpeichereAktion(_NeuerKopf());
            Assert.False(_Service.SchliesseAktionAb(Datenbank.Parameter, aktion, 0, "A", false, false).HatFehler());
            // The dates of action 90 lie in the past, so it is the only expired header.
            Datenbank.Fuehre("INSERT INTO dbo.pmak (pmak_mandant, pmak_key_pmak, pmak_nummer, pmak_von, pmak_bis) VALUES (1, 90, 90, '2020-01-01', '2020-02-01')");

            aktion.Kopf.pmak_bis = _Von.AddDays(60);
            Assert.False(_Service.SpeichereKopf(Datenbank.Parameter, aktion.Kopf).HatFehler());
            // Moving the end to start + 60 days also moves the reset price row to the following
            // day, start + 61.
            Assert.Equal(_Von.AddDays(61), Datenbank.Skalar("SELECT MAX(arvk_ab) FROM dbo.arvk WHERE arvk_key_pmak = 1"));

            var kopie = new PmaAktion { Kopf = _NeuerKopf(), Positionen = new List<PreismodulArtikel>() };
            // Saved with 1 and an empty position list, the new header still gets key 2, status 6
            // and one position row.
            Assert.False(_Service.SpeichereAktion(Datenbank.Parameter, kopie, 1).HatFehler());
            Assert.Equal(new object[] { 2, 6, 1L }, new object[] { kopie.Kopf.pmak_key_pmak, (int)kopie.Kopf.pmak_status, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.pmap WHERE pmap_key_pmak = 2") });
            Assert.Equal(new[] { 1, 2, 90 }, _Service.HoleAlleKopfdaten(Datenbank.Parameter).Select(x => x.pmak_key_pmak).OrderBy(x => x));
            // Only action 90 is expired; actions 1 and 2 start in the future.
            Assert.Equal(90, Assert.Single(_Service.HoleAlleAbgelaufendenKopfdaten(Datenbank.Parameter)).pmak_key_pmak);
            Assert.Equal(2, _Service.HoleAlleNichtAbgelaufendenKopfdaten(Datenbank.Parameter).Count);

            Assert.False(_Service.LoescheKopf(Datenbank.Parameter, _Service.HoleKopfFuer(Datenbank.Parameter, 2)).HatFehler());
            // A deleted header comes back as an empty object with key 0, not as null.
            Assert.Equal(0, _Service.HoleKopfFuer(Datenbank.Parameter, 2).pmak_key_pmak);
        }

        [Fact]
        public void HoleEinzelnenArtikelUndDeaktivierteArtikel()
        {
            var kopf = _SpeichereAktion(_NeuerKopf()).Kopf;

            // Article 100 is already in the action, so its existing position 1 is returned.
            Assert.Equal(1, Assert.Single(_Service.HoleEinzelnenArtikel(Datenbank.Parameter, kopf, 100, 0).Daten).pmap_key_pmap);
            var neu = Assert.Single(_Service.HoleEinzelnenArtikel(Datenbank.Parameter, kopf, 200, 5).Daten);
            // Article 200 lies outside the SN filter but is still added, as position 6 with stock
            // 4 and its current price 150 as the new price.
            Assert.Equal(new object[] { 200, 1, 6, 4, 150m }, new object[] { neu.pmap_key_agru, neu.pmap_key_pmak, neu.pmap_key_pmap, neu.bestand, neu.pmap_vk_neu });
            // Vor dem Gruppieren traegt der Holer den Bearbeiter der Anfrage ein
            var parameter = new PmaArtikelParameterErsteller().ErstelleParameterAusKeyAgruOhneKeyPmak(kopf, 200, false);
            // The result carries 7 in pmap_editor.
            Assert.Equal((short)7, Assert.Single(new PmaArtikelHoler().HoleNeueArtikel(Datenbank.Parameter, parameter).Daten).pmap_editor);

            Assert.Empty(_Service.LadeDeaktivierteArtikelNach(Datenbank.Parameter, kopf).Daten);
            Datenbank.Fuehre("UPDATE dbo.pmap SET pmap_deldat = now(), pmap_deleditor = 7");
            // Once pmap_deldat is set, the position is listed as deactivated, together with its
            // deleting editor.
            Assert.Equal((short?)7, Assert.Single(_Service.LadeDeaktivierteArtikelNach(Datenbank.Parameter, kopf).Daten).pmap_deleditor);
        }

        [Fact]
        public void ReduzierungsMatrixWirdAlsMakroGespeichertUndGeladen()
        {
            var leer = Assert.Single(_Service.HoleReduzierungsMatrixListe(Datenbank.Parameter, ReduzierungsMatrixTyp.Bestand));
            // With nothing stored, a single default row from 0 to 100 is returned for stock.
            Assert.Equal(new[] { 0m, 100m }, new[] { leer.Von, leer.Bis });
            // The standard matrix starts at -999999.99.
            Assert.Equal(-999999.99m, Assert.Single(_Service.HoleReduzierungsMatrixListe(Datenbank.Parameter, ReduzierungsMatrixTyp.Standard)).Von);

            var matrix = new ObservableCollection<PreisAenderungsMatrix> { new PreisAenderungsMatrix { Von = 0, Bis = 50, Reduzierung = 20 }, new PreisAenderungsMatrix { Von = 50, Bis = 100, Reduzierung = 10 } };
            Assert.False(_Service.SpeichereMatrixListe(Datenbank.Parameter, matrix, ReduzierungsMatrixTyp.Bestand).HatFehler());
            matrix[1].Reduzierung = 5;
            // Saving again after a change updates the stored entry; the check below finds a single
            // macro row.
            Assert.False(_Service.SpeichereMatrixListe(Datenbank.Parameter, matrix, ReduzierungsMatrixTyp.Bestand).HatFehler());

            Assert.Equal(new[] { 20m, 5m }, _Service.HoleReduzierungsMatrixListe(Datenbank.Parameter, ReduzierungsMatrixTyp.Bestand).Select(x => x.Reduzierung));
            Assert.Equal("ReduzierungsMatrixBestand/ListeBestand", Datenbank.Skalar("SELECT string_agg(makro_formular || '/' || makro_bezeichnung, ',') FROM dbo.makro WHERE makro_mandant = 1"));
        }

        [Fact]
        public void HoleReportFuerLiefertDieAuszeichnungslisteJeFilialeMitSummenSortimentUndBild()
        {
            using (var bild = new Bitmap(20, 10))
            {
                // The image gets article 100's aaus_bild_name, so the report can load it from the
                // folder.
                bild.Save(Path.Combine(_Ordner, "b1.png"), ImageFormat.Png);
            }
            // The option values are the image folder and the base path, and the expected SubReport
            // path starts with that base path.
            Datenbank.Fuehre($"INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 5001, '{_Ordner}'), (1, 5003, '/berichte')");
            var kopf = _NeuerKopf();
            kopf.pmak_artikelanzeige_gruppierung = 2;
            _SpeichereAktion(kopf);

            // The format "###-###" turns article number 123456 into 123-456.
            var report = new PmaReportImplementation().HoleReportFuer(Datenbank.Parameter,
                new AktionArtikellisteParameter { KeyPmak = 1, Sortierung = new PmaSortierungStringErzeuger().Erzeuge("3,19"), ArtikelFormatString = "###-###" });

            // The totals are: quantity 2 + 5 = 7, old prices 7 × 100 = 700, new prices 7 × 79.95 =
            // 559.65, and reduction 700 - 559.65 = 140.35.
            Assert.Equal(new object[] { "Schuhhaus", "jdoe", "/berichte/Reports\\AktionAuszeichnungslisteSubReport.trdx", 7, 700m, 559.65m, 140.35m, 2 },
                new object[] { report.Firma, report.Benutzer, report.SubReport, report.SummeDerMengen, report.SummeDerAltenPreisen, report.SummeDerNeuenPreisen,
                    report.SummeDerPreisenSenkung, report.AnzahlArtikel });
            Assert.Equal($"Aktion 1 Winter vom {_Von:dd.MM.yyyy} 00:00:00 bis {_Von.AddDays(30):dd.MM.yyyy} 00:00:00", report.AktionUeberschrift);
            Assert.Equal(new[] { "123-456 17 Mitte 2 Rot", "123-456 18 Nord 5 Rot" }, report.Positionen.OrderBy(x => x.FilialNr).Select(x => $"{x.ArtikelNr} {x.FilialNr} {x.Filiale} {x.Menge} {x.Bemerkung}"));
            Assert.All(report.Positionen, x => Assert.NotEmpty(x.Bild));
            // Each size is right-aligned in seven characters, with its quantity below it after
            // "\r\n".
            Assert.Equal("     42\r\n      2", report.PositionenGruppiert.Single(x => x.FilialNr == 17).Sortiment);
            // Grouped by article, the two branches add up to 7.
            Assert.Equal(7, Assert.Single(report.PositionenNachArtikelGruppiert).GruppierungsMenge);
            Assert.Equal("Schuhhaus", new PmaReportImplementation().HoleFirmenNamen(Datenbank.Parameter));

            Datenbank.Fuehre("UPDATE dbo.pmak SET pmak_bis = NULL");
            // Without an end date, the heading stops after "bis ".
            Assert.Equal($"Aktion 1 Winter vom {_Von:dd.MM.yyyy} 00:00:00 bis ", new PmaReportImplementation().HoleReportFuer(Datenbank.Parameter,
                new AktionArtikellisteParameter { KeyPmak = 1 }).AktionUeberschrift);
        }

        [Fact]
        public void AbschlussEinerUnbekanntenAktionMeldetDenFehlercodeDerProzedur()
        {
            var ergebnis = new AusfuehrerPmaAktionAbschluss().Execute(Datenbank.Parameter, new PmaAktionAbschlussParameter { Mandant = 1, Aktion = 999 });

            // The error code returned by the stored procedure appears in the message text.
            Assert.Equal("dbo.SWR_AktionsPreise_IPOS endete mit dem Fehlercode 1.", ergebnis.Buchungsfehler.Anzeigetext());
        }

        [Fact]
        public void PmvkWirdGespeichertGelesenUndGeloescht()
        {
            var dienst = new PmvkImplementation();
            var pmvk = new Pmvk { Status = ElementStatus.Neu, pmvk_mandant = 1, pmvk_key_pmvk = 4 };

            // A new pmvk is saved, found in the full list and deleted, after which the list is
            // empty.
            Assert.False(dienst.Speichere(Datenbank.Parameter, pmvk).HatFehler());
            Assert.Equal(4, Assert.Single(dienst.HoleAlle(Datenbank.Parameter)).pmvk_key_pmvk);
            Assert.False(dienst.Loesche(Datenbank.Parameter, pmvk).HatFehler());
            Assert.Empty(dienst.HoleAlle(Datenbank.Parameter));
        }
    }

    /// <summary>Die Regeln, auf denen die Artikelwahl und der Report stehen: Gruppierung, Nachbearbeitung, Filter, Sortierung, Sortiment.</summary>
    public class PmaRegelTests
    {
        /// <summary>
        /// Branch and position are written into both the pmap and the arvk fields of each row.
        /// </summary>
        private static List<PreismodulArtikel> _Zeilen(params (int agru, int fili, short posRef, int bestand, decimal verkauft)[] zeilen)
        {
            return zeilen.Select(x => new PreismodulArtikel { pmap_mandant = 1, pmap_key_agru = x.agru, pmap_key_aaus = 1, pmap_key_fili = x.fili, arvk_key_fili = x.fili,
                pmap_pos_ref = x.posRef, arvk_pos_ref = x.posRef, bestand = x.bestand, abes_m_verkauft = x.verkauft }).ToList();
        }

        [Fact]
        public void PreismodulArtikelGruppiererFasstPreisspruengeFilialenOderBeidesZusammen()
        {
            var daten = _Zeilen((100, 7, 10, 2, 0), (100, 8, 10, 5, 0), (100, 7, 12, 1, 0));
            Func<byte, string> gruppiert = g => string.Join(",", new PreismodulArtikelGruppierer().Gruppiere(daten, g).Select(x => $"{x.arvk_key_fili}/{x.pmap_pos_ref}:{x.bestand}"));

            // Mode 0 leaves the rows as they are.
            Assert.Equal("7/10:2,8/10:5,7/12:1", gruppiert(0));
            // Mode 1 merges price steps within a branch: the branch 7 rows at 10 and 12 become 2 +
            // 1 = 3 under 12.
            Assert.Equal("7/12:3,8/10:5", gruppiert(1));
            // Mode 2 merges branches into branch 0 per position: 2 + 5 = 7 at 10, and 1 at 12.
            Assert.Equal("0/10:7,0/12:1", gruppiert(2));
            // Mode 3 does both: 2 + 5 + 1 = 8 at 12.
            Assert.Equal("0/12:8", gruppiert(3));
        }

        [Fact]
        public void NachbearbeiterSetztUmsaetzeOhneBestandUndNegativeMengenAufNullUndNummeriert()
        {
            var nachbearbeiter = new PmaArtikelErgebnisNachbearbeiter();
            Func<Pmak, IList<PreismodulArtikel>> bearbeitet = kopf => nachbearbeiter.Bearbeite(kopf, new PreismodulArtikelErgebnis { Daten = _Zeilen((1, 7, 10, 0, 3), (2, 7, 10, -2, 4)) }).Daten;

            // Row 1 has no stock, so its 3 sales become 0. Row 2's stock of -2 becomes 0 while its
            // 4 sales stay. The positions are numbered 1 and 2.
            Assert.Equal("1:0:0:1,2:0:4:2", string.Join(",", bearbeitet(new Pmak()).Select(x => $"{x.pmap_key_agru}:{x.bestand}:{x.abes_m_verkauft}:{x.pmap_key_pmap}")));
            // With pmak_alle_umsaetze_anzeigen set, a row without stock keeps its sales.
            Assert.Equal(3m, bearbeitet(new Pmak { pmak_alle_umsaetze_anzeigen = true })[0].abes_m_verkauft);
            var liste = _Zeilen((1, 7, 10, 1, 0), (1, 7, 10, 1, 0));
            // For status 7, the same list instance comes back unchanged.
            Assert.Same(liste, nachbearbeiter.Bearbeite(new Pmak { pmak_status = 7 }, new PreismodulArtikelErgebnis { Daten = liste }).Daten);
            // Missing data is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => nachbearbeiter.Bearbeite(new Pmak(), new PreismodulArtikelErgebnis()));
        }

        [Fact]
        public void PmaFilterWandlerSchreibtWerteAlsLiteraleUndTrenntDenBestandsfilter()
        {
            var wandler = new PmaFilterWandler();
            Assert.True(wandler.Wandle(new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_bez", "O'Neil"),
                new Filterkriterium { FilterListe = new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, "=", "aaus_farbe", "SW"),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, "=", "aaus_farbe", "RT") } },
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "abes_key_fili", "7,8"),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.GroesserGleich, "aaus_war_eing_dat", new DateTime(2026, 1, 2)),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "agru_deldat")
            }));

            // Values become SQL literals. The quote in O'Neil is doubled, the nested list is
            // bracketed and joined with OR, a date is written as 'yyyy-MM-dd HH:mm:ss', and IS
            // NULL takes no value.
            Assert.Equal("agru_bez = 'O''Neil' AND (aaus_farbe = 'SW' OR aaus_farbe = 'RT') AND aaus_war_eing_dat >= '2026-01-02 00:00:00' AND agru_deldat IS NULL", wandler.WhereStatement);
            // The branch criterion is kept out of the WHERE text and written as a separate IN
            // list.
            Assert.Equal("abes_key_fili IN (7, 8)", wandler.AbesStatement);
            // A non-numeric entry in the branch list makes Wandle return false.
            Assert.False(wandler.Wandle(Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "abes_key_fili", "7,x")));
            // After the failed call, both statements are empty.
            Assert.Equal(string.Empty, wandler.WhereStatement + wandler.AbesStatement);
        }

        [Fact]
        public void SortierungWirdEinOrderByAusDenFeldnummern()
        {
            // Field numbers 19 and 21 map to columns, and the result starts with a space.
            Assert.Equal(" ORDER BY agru_anr, farb_farbe", new PmaSortierungStringErzeuger().Erzeuge("19,21"));
            // A null input gives an empty string, not an ORDER BY.
            Assert.Equal(string.Empty, new PmaSortierungStringErzeuger().Erzeuge(null));
        }

        [Fact]
        public void ReportGruppiererFasstDieSortimenteEinerFilialeZusammenUndBrichtSieNach77Zeichen()
        {
            // Builds six consecutive sizes starting at von, each as "size::1@@", meaning one piece
            // per size.
            Func<int, string> sortiment = von => string.Concat(Enumerable.Range(von, 6).Select(g => g + "::1@@"));
            var report = new PmaArtikellisteReport
            {
                Kopf = new Pmak { pmak_artikelanzeige_gruppierung = 3 },
                PositionenGruppiert = new List<PmaArtikellisteReportPosition>(),
                Positionen = new List<PmaArtikellisteReportPosition>
                {
                    new PmaArtikellisteReportPosition { KeyAgru = 1, KeyAaus = 1, FilialNr = 17, PosRef = 1, Menge = 6, Sortiment = sortiment(36) },
                    new PmaArtikellisteReportPosition { KeyAgru = 1, KeyAaus = 1, FilialNr = 17, PosRef = 2, Menge = 6, Sortiment = sortiment(42) }
                }
            };

            // With grouping 3, the two position rows of branch 17 are merged into one.
            new PmaReportArtikelGruppierer().Gruppiere(report);

            var position = Assert.Single(report.PositionenGruppiert);
            // The merged sizes 36 to 47 make twelve columns of seven characters. The first line
            // holds eleven of them, 77 characters, so size 47 moves to Sortiment2.
            Assert.Equal(string.Concat(Enumerable.Range(36, 11).Select(g => g.ToString().PadLeft(7))) + "\r\n" + string.Concat(Enumerable.Repeat("      1", 11)), position.Sortiment);
            Assert.Equal("     47\r\n      1", position.Sortiment2);
            // 6 + 6 = 12 pieces in the branch, one article, and 12 in the article grouping.
            Assert.Equal(new[] { 12, 1, 12 }, new[] { position.FilialMenge, report.AnzahlArtikel, Assert.Single(report.PositionenNachArtikelGruppiert).GruppierungsMenge });
        }
    }
}
