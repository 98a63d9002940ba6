/*
 * Tests the AutoBridge import lifecycle and its checking helpers against the database and a
 * temporary transfer folder. The constructor seeds options, layout, seasons, supplier, branch and
 * size sets. Dispose removes the folder after each fact. The main fact runs the order the service
 * expects: upload, import, check, read the evaluation, export faulty rows, delete. The remaining
 * facts check size validation on in-memory rows and per-branch price generation.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>AutoBridge: hochladen, einlesen, artikelweise pruefen, fehlerhafte Zeilen exportieren, loeschen.</summary>
    [Collection("Datenbank")]
    public class AutoBridgeTests : IDisposable
    {
        /// <summary>
        /// Unique per instance, and deleted recursively in Dispose.
        /// </summary>
        private readonly string _Ordner = Path.Combine(Path.GetTempPath(), "elvonex-ab-" + Guid.NewGuid().ToString("N"));

        public AutoBridgeTests()
        {
            Directory.CreateDirectory(_Ordner);
            // Option 5002 points at the temporary folder, so uploads land under its Standardbridge
            // subfolder. Size set H1 holds sizes 41 and 42, and D1 holds only 36.
            Datenbank.Fuehre($@"DELETE FROM dbo.opti; DELETE FROM dbo.arau; DELETE FROM dbo.sais; DELETE FROM dbo.lief; DELETE FROM dbo.lein;
DELETE FROM dbo.gebe; DELETE FROM dbo.fili; DELETE FROM dbo.brie; DELETE FROM dbo.brik; DELETE FROM dbo.aean; DELETE FROM dbo.grps; DELETE FROM dbo.grga;
INSERT INTO dbo.opti VALUES (1, 135, '', '7', NULL), (1, 134, '', '8', NULL), (1, 5002, '', '{_Ordner}', NULL);
INSERT INTO dbo.arau VALUES (1, 1, 102, 1), (1, 2, 102, 1), (1, 3, 1, 1), (1, 4, 1, 1), (1, 5, 1, 1), (1, 6, 200, 1), (1, 7, 200, 1), (1, 8, 200, 1), (1, 9, 200, 1);
INSERT INTO dbo.sais VALUES (1, 40, 7, 'Standard', 3, '2020-01-01'), (1, 41, 1, 'FS 2026', 1, '2026-03-01');
INSERT INTO dbo.lief VALUES (1, 5, 'Sneakerfabrik', 4711, '4000001000005');
INSERT INTO dbo.lein VALUES (0, '000', '00', '00'), (5, '900', 'LE', '12');
INSERT INTO dbo.gebe VALUES (1, false); DELETE FROM dbo.funt; INSERT INTO dbo.funt VALUES ('3', '12', '10', '0');
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 1, 'Zentrale');
INSERT INTO dbo.grps VALUES (1, 'D1', 1, '36', '36'), (1, 'H1', 1, '41', '41'), (1, 'H1', 2, '42', '42');
INSERT INTO dbo.grga VALUES (1, 'H1', 'FH1', 'REF', 2, 0, NULL);");
        }

        public void Dispose()
        {
            Directory.Delete(_Ordner, true);
        }

        /// <summary>
        /// Builds one 61-field line separated by semicolons. Unset array entries are null and join
        /// as empty fields, so a line always has 60 separators.
        /// </summary>
        private static string _Zeile(string herstellerAnr, string ekBrutto, string groesse, string gtin)
        {
            var felder = new string[61];
            felder[0] = "4711";
            felder[3] = "123450001";
            felder[4] = herstellerAnr;
            felder[8] = ekBrutto;
            // The price uses a comma as the decimal separator, as the line is read as German CSV.
            felder[10] = "29,95";
            felder[17] = groesse;
            felder[20] = gtin;
            felder[22] = "1";
            felder[23] = "2";
            felder[40] = "FS/2026";
            return string.Join(";", felder);
        }

        [Fact]
        public void DateiWirdHochgeladenEingelesenGeprueftExportiertUndGeloescht()
        {
            var dienst = new AutoBridgeImplementation();
            // The first line is a header. H-1 appears in sizes 41 and 42, and H-2 has no purchase
            // price.
            var csv = Encoding.UTF8.GetBytes(string.Join("\n", "Kopfzeile", _Zeile("H-1", "10,00", "41", "4012345000016"),
                _Zeile("H-1", "10,00", "42", "4012345000023"), _Zeile("H-2", "", "41", "4012345000030")));

            var hochgeladen = dienst.LadeCsvDateiHoch(Datenbank.Parameter, "bridge.csv", csv);
            Assert.True(hochgeladen.Erfolgreich(), hochgeladen.Fehler?.ToString());
            Assert.True(File.Exists(Path.Combine(_Ordner, "Standardbridge", "bridge.csv")));

            var eingelesen = dienst.ImportiereDatei(Datenbank.Parameter, "bridge.csv");
            Assert.True(eingelesen.Erfolgreich(), eingelesen.Fehler?.ToString());
            // Once imported, the same file name is rejected on a second upload.
            Assert.Equal("Die Datei wurde bereits importiert.", dienst.LadeCsvDateiHoch(Datenbank.Parameter, "bridge.csv", csv).Fehler.Anzeigetext());

            var geprueft = dienst.PruefeUndErgaenzeImportierteDaten(Datenbank.Parameter, "bridge.csv");
            Assert.True(geprueft.Erfolgreich(), geprueft.Fehler?.ToString());
            var auswertung = dienst.HoleLetzteAuswertungsdaten(Datenbank.Parameter).Inhalt;
            Assert.Equal((byte)ImportStatus.DateiGeprueft, auswertung.BrikImportstatus);
            // The expected counts: three rows in two articles from one manufacturer, one faulty
            // row, and one row without a purchase price.
            Assert.Equal(new object[] { 3, 2, 1, 1, 1, 6m }, new object[] { auswertung.AnzahlDatensaetze, auswertung.AnzahlArtikel, auswertung.AnzahlHersteller,
                auswertung.FehlerhaftePositionen, auswertung.OhneEkBrutto, auswertung.BestandMenge });
            var zeilen = new BrieImplementation().ErmittleDatenAnhandKeyBrik(Datenbank.Parameter, _KeyBrik())
                .OrderBy(x => x.brie_key_brie).ToList();
            // Both H-1 rows are assigned size set H1 with positions 1 and 2. The H-2 row gets a
            // different status and no size set.
            Assert.Equal(new[] { "3 -1 H1 1", "3 -1 H1 2", "2 0  0" }, zeilen.Select(x => $"{x.brie_importstatus} {x.brie_key_agru} {x.brie_gg} {x.brie_pos_ref}"));

            // Rows left in status 2 by the check are moved to status 11 before the export.
            Datenbank.Fuehre("UPDATE dbo.brie SET brie_importstatus = 11 WHERE brie_importstatus = 2");
            var export = dienst.FehlerhafteDatensaetzeExportieren(Datenbank.Parameter, "bridge.csv");
            Assert.True(export.Erfolgreich(), export.Fehler?.ToString());
            var exportZeilen = File.ReadAllLines(DateiBasisOperationen.Pfad(export.Inhalt), Encoding.Default);
            Assert.Equal(2, exportZeilen.Length);
            // Two lines are expected: a header and the single faulty row. The header has 62
            // fields, one more than the input lines.
            Assert.Equal(62, exportZeilen[0].Split(';').Length);
            // The faulty row is written back with its original fields, starting with the supplier,
            // number and manufacturer article number.
            Assert.StartsWith("4711;;;123450001;H-2;", exportZeilen[1]);

            Assert.True(dienst.Loeschen(Datenbank.Parameter, "bridge.csv").Erfolgreich());
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.brie") );
            // After deletion no header remains, so there is no last evaluation to return.
            Assert.False(dienst.HoleLetzteAuswertungsdaten(Datenbank.Parameter).Erfolgreich());
        }

        private static int _KeyBrik()
        {
            // Import headers get increasing keys, so the maximum is the one just created.
            return Convert.ToInt32(Datenbank.Skalar("SELECT MAX(brik_key_brik) FROM dbo.brik"));
        }

        [Fact]
        public void GroessenOhneGroessengangOderDoppeltJeFilialeMachenDenArtikelFehlerhaft()
        {
            var pruefer = new BriArtikelPruefer();
            // Size 99 exists in no size set.
            var unbekannt = new[] { new Brie { brie_importstatus = 1, brie_groesse = "41" }, new Brie { brie_importstatus = 1, brie_groesse = "99" } };
            // Both rows carry size 41 in branch 1.
            var doppelt = new[] { new Brie { brie_importstatus = 1, brie_groesse = "41", brie_filiale = 1 }, new Brie { brie_importstatus = 1, brie_groesse = "41", brie_filiale = 1 } };

            Assert.False(pruefer.Pruefe(Datenbank.Parameter, unbekannt).Erfolgreich());
            Assert.False(pruefer.Pruefe(Datenbank.Parameter, doppelt).Erfolgreich());

            // A single unknown size marks every row of the article as faulty, not just the row
            // with size 99.
            Assert.All(unbekannt, x => Assert.Equal((byte)ImportStatus.Fehler, x.brie_importstatus));
            Assert.Equal("Es wurde kein Groessengang mit diesen Groessen gefunden.", unbekannt[0].brie_fehlermeldung);
            Assert.Equal("Die Groessen 41 sind in einer Filiale mehrfach vorhanden.", doppelt[0].brie_fehlermeldung);
        }

        [Fact]
        public void FilialpreiseBleibenNebenDenPreisenDerFiliale0Erhalten()
        {
            Datenbank.Fuehre("DELETE FROM dbo.mans; INSERT INTO dbo.mans (mans_mandant, mans_hauswaer) VALUES (1, 'EUR')");
            var erzeuger = new AutoBridgePreiseErzeuger();
            // Branch number 0 and branch key 2 are given, so prices can be produced both for the
            // base branch and for branch 2.
            erzeuger.Initialisiere(Datenbank.Parameter, new[] { new Fili { fili_fili = 0 }, new Fili { fili_fili = 2, fili_key_fili = 2 } });
            // Each branch gets two sizes with purchase prices 10 and 12. The target price is 30
            // for branch 0 and 35 for branch 2.
            var brie = new[] { 0, 2 }.SelectMany(fili => new[] { 10m, 12m }.Select((ek, i) =>
                new Brie { brie_filiale = fili, brie_gg = "H1", brie_pos_ref = (byte)(i + 1), brie_ek_brutto = ek, brie_vk_soll = fili == 0 ? 30m : 35m }));

            Assert.True(erzeuger.ErzeugePreise(Datenbank.Parameter, 100, brie.ToList()));
            // Branch 2 keeps its own price of 35 per size instead of inheriting the 30 from branch
            // 0.
            Assert.Equal(new[] { "0 1 30", "0 2 30", "2 1 35", "2 2 35" }, erzeuger.Verkaufpreise.Select(x => $"{x.arvk_key_fili} {x.arvk_pos_ref} {x.arvk_vk_soll:0}").OrderBy(x => x));
        }
    }
}
