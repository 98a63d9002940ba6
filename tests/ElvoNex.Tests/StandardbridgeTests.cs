/*
 * The file importer turns each CSV line into a brie row, and a completion step fills in supplier,
 * colour, product group and season. Smaller pieces are also tested one at a time: the season
 * finder, the line converter, the individual checkers, and the brie queries that pick rows for the
 * next stage. The constructor resets the tables and seeds options, the digit layout of the article
 * number, seasons, one supplier, default values and a branch. It also creates the Standardbridge
 * folder inside a per-instance temp folder, which option 5002 points the importer at.
 */
using System;
using System.IO;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>Standardbridge: CSV-Import in brie, die Pruefungen jeder Zeile und die Abfragen auf brie.</summary>
    [Collection("Datenbank")]
    public class StandardbridgeTests : IDisposable
    {
        private readonly string _Ordner = Path.Combine(Path.GetTempPath(), "elvonex-sb-" + Guid.NewGuid().ToString("N"));

        public StandardbridgeTests()
        {
            // The importer reads from this subfolder, and a processed file ends up in its Old
            // subfolder.
            Directory.CreateDirectory(Path.Combine(_Ordner, "Standardbridge"));
            // Artikelnummer: 1-2 Warengruppe, 3-5 Farbe, 6-9 laufende Nummer; Standardware Saison 7, Altware 8
            Datenbank.Fuehre($@"DELETE FROM dbo.opti; DELETE FROM dbo.arau; DELETE FROM dbo.sais; DELETE FROM dbo.lief; DELETE FROM dbo.lein;
DELETE FROM dbo.gebe; DELETE FROM dbo.funt; DELETE FROM dbo.fili; DELETE FROM dbo.brie; DELETE FROM dbo.aean;
INSERT INTO dbo.opti VALUES (1, 135, '', '7', NULL), (1, 134, '', '8', NULL), (1, 5002, '', '{_Ordner}', NULL);
INSERT INTO dbo.arau VALUES (1, 1, 102, 1), (1, 2, 102, 1), (1, 3, 1, 1), (1, 4, 1, 1), (1, 5, 1, 1), (1, 6, 200, 1), (1, 7, 200, 1), (1, 8, 200, 1), (1, 9, 200, 1);
INSERT INTO dbo.sais VALUES (1, 40, 7, 'Standard', 3, '2020-01-01'), (1, 42, 8, 'Altware', 3, '2020-01-01'),
    (1, 41, 1, 'FS 2026', 1, '2026-03-01'), (1, 43, 2, 'HW 2026', 2, '2026-09-01');
INSERT INTO dbo.lief VALUES (1, 5, 'Sneakerfabrik', 4711, '4000001000005');
INSERT INTO dbo.lein VALUES (0, '000', '00', '00'), (5, '900', 'LE', '12');
INSERT INTO dbo.gebe VALUES (1, false);
INSERT INTO dbo.funt VALUES ('3', '12', '10', '0');
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 1, 'Zentrale');");
        }

        public void Dispose()
        {
            Directory.Delete(_Ordner, true);
        }

        /// <summary>
        /// Builds a line of 61 semicolon-separated fields, the count the importer demands. Unset
        /// elements are null and join as empty fields. The fields used are: 0 manufacturer number,
        /// 1 manufacturer name, 3 article number, 8 EK brutto, 10 VK soll '29,95', 17 size, 20
        /// GTIN, 22 and 23 further values, 40 season name.
        /// </summary>
        private static string _Zeile(string anr, string ekBrutto, string saison, string herstellerNr = "4711", string herstellerBez = "")
        {
            var felder = new string[61];
            felder[0] = herstellerNr;
            felder[1] = herstellerBez;
            felder[3] = anr;
            felder[4] = "H-1";
            felder[8] = ekBrutto;
            felder[10] = "29,95";
            felder[17] = "42";
            felder[20] = "4012345000016";
            felder[22] = "1";
            felder[23] = "2";
            felder[40] = saison;
            return string.Join(";", felder);
        }

        private static Brie _Brie(string anr)
        {
            // A row with manufacturer 4711, a GTIN, a size, EK brutto 10, branch 1 and season
            // FS/2026 already set, ready for the completion step.
            return new Brie { brie_anr = anr, brie_hersteller_nr = 4711, brie_hersteller_gtin = "4012345000016", brie_groesse = "42", brie_ek_brutto = 10m, brie_filiale = 1, brie_saisonname = "FS/2026" };
        }

        private string _SchreibeCsv(params string[] zeilen)
        {
            var datei = Path.Combine(_Ordner, "Standardbridge", "import.csv");
            File.WriteAllLines(datei, new[] { "Herstellernummer;Herstellerbezeichnung;..." }.Concat(zeilen));
            return datei;
        }

        [Fact]
        public void ImportLiestPrueftErgaenztUndSpeichertDieZeilen()
        {
            // Three lines: a complete one; one with no EK brutto, no manufacturer number and an
            // unknown manufacturer name; and one with only two fields.
            var datei = _SchreibeCsv(_Zeile("123450001", "10,00", "FS/2026"), _Zeile("", "", "STANDARD", "", "Unbekannt GmbH"), "kaputt;zeile");

            var fehler = new BriStammdatenDateiImportierer().Importiere(Datenbank.Parameter, datei, 77);

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // Rows are read back by import key 77 and ordered by key, which matches the order of
            // the lines in the file.
            var zeilen = new BrieImplementation().ErmittleDatenAnhandKeyBrik(Datenbank.Parameter, 77).OrderBy(x => x.brie_key_brie).ToList();
            Assert.Equal(3, zeilen.Count);

            Assert.Equal((byte)ImportStatus.ZeilenweiseGeprueft, zeilen[0].brie_importstatus);
            Assert.Equal(string.Empty, zeilen[0].brie_fehlermeldung);
            // Manufacturer 4711 gives supplier 5. Digits 3-5 of 123450001 give colour 345, and
            // FS/2026 gives season key 41.
            Assert.Equal(5, zeilen[0].brie_key_lief);
            Assert.Equal("345", zeilen[0].brie_farb_farbe);
            Assert.Equal(41, zeilen[0].brie_key_saison);
            Assert.Equal(10m, zeilen[0].brie_ek_brutto);
            // The text "29,95" from field 10 is parsed with a decimal comma into 29.95.
            Assert.Equal(29.95m, zeilen[0].brie_vk_soll);

            // With no EK brutto the row fails. An unknown supplier becomes -1, the lein row 0
            // defaults are filled in, and STANDARD maps to the standard season key 40.
            Assert.Equal((byte)ImportStatus.ErmittelnFehlgeschlagen, zeilen[1].brie_importstatus);
            Assert.Equal("Es wurde kein EK brutto angegeben.", zeilen[1].brie_fehlermeldung);
            Assert.Equal(-1, zeilen[1].brie_key_lief);
            Assert.Equal(new[] { "000", "00", "00" }, new[] { zeilen[1].brie_farb_farbe, zeilen[1].brie_matr_matr, zeilen[1].brie_warengrp });
            Assert.Equal(40, zeilen[1].brie_key_saison);

            // A line with the wrong field count is still stored, with its original text and an
            // error message, not dropped.
            Assert.Equal((byte)ImportStatus.ErmittelnFehlgeschlagen, zeilen[2].brie_importstatus);
            Assert.Equal("Die Zeile 4 hat 2 statt 61 Spalten.", zeilen[2].brie_fehlermeldung);
            Assert.Equal("kaputt;zeile", zeilen[2].brie_originalzeile);

            // After the import the file is moved from the folder into Old, renamed with the
            // extension .OLD.
            Assert.False(File.Exists(datei));
            Assert.True(File.Exists(Path.Combine(_Ordner, "Standardbridge", "Old", "import.OLD")));
        }

        [Fact]
        public void OhneStandardwerteMeldetDerImportDenFehlerUndSpeichertNichts()
        {
            // Without lein rows there are no default values, so the import fails.
            Datenbank.Fuehre("DELETE FROM dbo.lein");

            var fehler = new BriStammdatenDateiImportierer().Importiere(Datenbank.Parameter, _SchreibeCsv(_Zeile("123450001", "10,00", "FS/2026")), 78);

            Assert.Equal("Die Standardwerte konnten nicht aus der Datenbank ermittelt werden.", fehler.Anzeigetext());
            // Nothing is stored for import 78; a file that doesn't exist is reported as an error
            // as well.
            Assert.Empty(new BrieImplementation().ErmittleDatenAnhandKeyBrik(Datenbank.Parameter, 78));
            Assert.True(new BriStammdatenDateiImportierer().Importiere(Datenbank.Parameter, Path.Combine(_Ordner, "fehlt.csv"), 79).HatFehler());
        }

        [Fact]
        public void FedasWarengruppeKommtAusDerArtikelnummerUndMussBekanntSein()
        {
            // Turns on the FEDAS flag and replaces the digit layout of the article number. As the
            // assertions show, the first six digits then become the product group.
            Datenbank.Fuehre(@"UPDATE dbo.gebe SET gebe_fedas = true; DELETE FROM dbo.arau;
INSERT INTO dbo.arau VALUES (1, 1, 15, 1), (1, 2, 16, 1), (1, 3, 16, 1), (1, 4, 17, 1), (1, 5, 17, 1), (1, 6, 18, 1), (1, 7, 200, 1), (1, 8, 200, 1), (1, 9, 200, 1);");
            var ergaenzen = new BrieSatzPruefenUndErgaenzen();
            // The completion step is initialised once, before any row is processed.
            Assert.False(ergaenzen.Initialisiere(Datenbank.Parameter).HatFehler());
            var bekannt = _Brie("312100001");
            var unbekannt = _Brie("399990001");

            ergaenzen.Bearbeite(Datenbank.Parameter, bekannt);
            ergaenzen.Bearbeite(Datenbank.Parameter, unbekannt);

            Assert.Equal((byte)ImportStatus.ZeilenweiseGeprueft, bekannt.brie_importstatus);
            // 312100, the first six digits of 312100001, is a known product group; 399990 is not.
            Assert.Equal("312100", bekannt.brie_warengrp);
            // The colour comes from supplier 5's lein value 900.
            Assert.Equal("900", bekannt.brie_farb_farbe);
            Assert.Equal((byte)ImportStatus.ErmittelnFehlgeschlagen, unbekannt.brie_importstatus);
            Assert.Equal("Die Warengruppe 399990 ist nicht vorhanden.", unbekannt.brie_fehlermeldung);
        }

        [Fact]
        public void SaisonKommtAusDemSaisonnamenOderDenOptionen()
        {
            var ermittler = new BrieSaisonErmittler();
            Func<string, Brie> ermittle = name =>
            {
                var brie = new Brie { brie_saisonname = name };
                brie.brie_fehlermeldung = ermittler.ErmittelSaison(Datenbank.Parameter, brie);
                return brie;
            };

            // An empty string means success; the call fills Saison 7 from option 135 and SaisonKey
            // 40 from sais.
            Assert.Equal(string.Empty, ermittler.HoleStandardSaison(Datenbank.Parameter));
            Assert.Equal(new int?[] { 7, 40 }, new int?[] { ermittler.Saison, ermittler.SaisonKey });
            // HW/2026 finds season 2 with a start in 2026, key 43.
            Assert.Equal(43, ermittle("HW/2026").brie_key_saison);
            // ALTWARE gives season number 8, the value of option 134.
            Assert.Equal(8, ermittle("ALTWARE").brie_sais_sais);
            // FS/2040 fails on the year; HW/2025 is well formed but has no sais row; 'Sommer' is
            // not a valid name.
            Assert.Equal("Das Jahr im Saisonnamen ist ungueltig.", ermittle("FS/2040").brie_fehlermeldung);
            Assert.Equal("Die Saison konnte nicht ermittelt werden.", ermittle("HW/2025").brie_fehlermeldung);
            Assert.Equal("Die Saisonbezeichnung ist ungueltig.", ermittle("Sommer").brie_fehlermeldung);

            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 135");
            // Without option 135 the standard season can't be found, and a message is returned
            // instead of the empty string.
            Assert.Equal("Die Standardsaison konnte nicht aus der Datenbank ermittelt werden.", ermittler.HoleStandardSaison(Datenbank.Parameter));

            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 134");
            // A new finder instance is created after option 134 is deleted. Both calls fail, and
            // the second still reports the missing options.
            ermittler = new BrieSaisonErmittler();
            ermittle("ALTWARE");
            Assert.Equal("Die Saisonoptionen konnten nicht ermittelt werden.", ermittle("ALTWARE").brie_fehlermeldung);
        }

        [Fact]
        public void WandlerKuerztTexteLiestZahlenUndUebernimmtFehler()
        {
            var wandler = new BriStammdatenCsvZeilenWandler();

            // The 17-digit article number is cut to 16 characters and the row is marked failed.
            // The 31-character model name is cut to 30 and the status is unchanged. "234,50" is
            // read with a decimal comma, and "TRUE" as true.
            var schluesselGekuerzt = wandler.Wandle(new BriStammdatenCsvZeile { ArtikelNr = "12345678901234567", EkBrutto = "234,50", Festpreis = "TRUE" });
            var textGekuerzt = wandler.Wandle(new BriStammdatenCsvZeile { Modell = new string('M', 31), Bestand = "3" });
            var fehlerhaft = wandler.Wandle(new BriStammdatenCsvZeile { Fehler = "kaputt", Originalzeile = "a;b" });

            Assert.Equal((byte)ImportStatus.ErmittelnFehlgeschlagen, schluesselGekuerzt.brie_importstatus);
            Assert.Equal("Folgende Texte waren zu lang und wurden abgeschnitten: ArtikelNr.", schluesselGekuerzt.brie_fehlermeldung);
            Assert.Equal("1234567890123456", schluesselGekuerzt.brie_anr);
            Assert.Equal(234.50m, schluesselGekuerzt.brie_ek_brutto);
            Assert.True(schluesselGekuerzt.brie_festpreis);
            Assert.Equal((byte)ImportStatus.NichtInBearbeitung, textGekuerzt.brie_importstatus);
            Assert.Equal(30, textGekuerzt.brie_modell.Length);
            Assert.Equal(3, textGekuerzt.brie_bestand);
            // A line that already carries an error keeps its message and original text, with
            // status byte 2.
            Assert.Equal(new object[] { (byte)2, "kaputt", "a;b" }, new object[] { fehlerhaft.brie_importstatus, fehlerhaft.brie_fehlermeldung, fehlerhaft.brie_originalzeile });
        }

        [Fact]
        public void PrueferMeldenFehlerhafteWerte()
        {
            // Reads the digit layout of the article number once; every checker below is
            // initialised from it.
            var verwalter = new ArtikelNrBestandteileverwalter();
            Assert.True(verwalter.Ermittel(Datenbank.Parameter));
            // Each checker needs a resource manager and the layout before Pruefe. It returns an
            // empty string when the row passes, otherwise the message.
            Func<BriePrueferBasis, Brie, string> pruefe = (pruefer, brie) =>
            {
                pruefer.ResourcenManager = new WinWaResourcenManager();
                pruefer.Initialisierung(verwalter);
                return pruefer.Pruefe(brie);
            };

            Assert.Equal(string.Empty, pruefe(new ArtikelNrPruefer(), new Brie { brie_anr = "123450001" }));
            // The layout covers positions 1-9, so 9 digits are expected.
            Assert.Equal("Die Artikelnummer hat 5 Stellen, vorgegeben sind 9.", pruefe(new ArtikelNrPruefer(), new Brie { brie_anr = "12345" }));
            Assert.Equal("Die Artikelnummer enthaelt nicht nur Ziffern.", pruefe(new ArtikelNrPruefer(), new Brie { brie_anr = "12ROT0001" }));
            var ohneFarbe = new Brie();
            Assert.Equal("Farbe ist Bestandteil der Artikelnummer, aber weder Nummer noch Bezeichnung sind angegeben.", pruefe(new FarbenPruefer(), ohneFarbe));
            Assert.Equal("Die Saison hat nicht das korrekte Format.", pruefe(new SaisonPruefer(), new Brie { brie_saisonname = "FS-2026" }));
            // This checker takes a second initialisation argument. The layout gives the product
            // group two positions, so '123' is rejected.
            var warengruppe = new WarengruppenPruefer { ResourcenManager = new WinWaResourcenManager() };
            warengruppe.Initialisierung(verwalter, false);
            Assert.Equal("Die Warengruppe hat 3 Stellen, vorgegeben sind 2.", warengruppe.Pruefe(new Brie { brie_warengrp = "123" }));
            Assert.Equal("Der VK soll darf nicht kleiner als der EK netto sein.", pruefe(new VkSollPruefer(), new Brie { brie_ek_netto = 20m, brie_vk_soll = 15m }));
            // VK reduced equals VK soll, so the check passes and resets VK reduced to 0.
            var reduziert = new Brie { brie_ek_brutto = 10m, brie_vk_soll = 30m, brie_vk_redu = 30m };
            Assert.Equal(string.Empty, pruefe(new VkSollPruefer(), reduziert));
            Assert.Equal(0m, reduziert.brie_vk_redu);
            // A letter in the GTIN is rejected; a row with only a manufacturer number passes.
            Assert.Equal("Die GTIN ist fehlerhaft.", pruefe(new HerstellerPruefer(), new Brie { brie_hersteller_gtin = "40A" }));
            Assert.Equal(string.Empty, pruefe(new HerstellerPruefer(), new Brie { brie_hersteller_nr = 4711 }));
            Assert.Equal("Es wurde ein Bestand, aber keine Filiale angegeben.", pruefe(new FilialPruefer(), new Brie { brie_bestand = 3 }));
            Assert.Equal("Der Shoptext enthaelt Sonderzeichen.", pruefe(new ShoptextPruefer(), new Brie { brie_shoptext = "Schuh \u2665" }));
        }

        [Fact]
        public void BrieImplementationWaehltZeilenJeArtikelUndNachEan()
        {
            // Import 9 has five rows, all without article keys: rows 1 and 2 share key -1, row 3's
            // GTIN is in aean, row 4 has status 2, and row 5 belongs to import 8.
            Datenbank.Fuehre(@"INSERT INTO dbo.brie (brie_key_brie, brie_key_brik, brie_key_agru, brie_importstatus, brie_hersteller_gtin) VALUES
    (1, 9, -1, 3, '1'), (2, 9, -1, 3, '2'), (3, 9, -2, 3, '4012345000016'), (4, 9, -3, 2, '4'), (5, 8, -1, 3, '5');
INSERT INTO dbo.aean VALUES (1, 500, 1, 1, '4012345000016');");
            var dienst = new BrieImplementation();

            // Row 3's GTIN is found in aean, so it gets article 500. The other rows keep their
            // negative keys, shown here as 0, and row 5 from import 8 is left out.
            Assert.Equal(new[] { 0, 0, 500, 0 }, dienst.ErmittleAeanGeprueftDatenAnhandKeyBrik(Datenbank.Parameter, 9).Select(x => x.brie_key_agru < 0 ? 0 : x.brie_key_agru));
            // Returns rows 1 and 2, the two that share key -1.
            Assert.Equal(new[] { 1, 2 }, dienst.ErmittleAnzulegendeArtikel(Datenbank.Parameter, 9, 1).Select(x => x.brie_key_brie));
            Assert.Equal(2, dienst.ErmittleAnzahlNochZuVerarbeitendeArtikel(Datenbank.Parameter, 9));
            // Three rows count; row 4 with status 2 and row 5 from import 8 are left out.
            Assert.Equal(3, dienst.ErmittleArtikelweiseErfolgreichGepruefteDaten(Datenbank.Parameter, 9).Count);
        }
    }
}
