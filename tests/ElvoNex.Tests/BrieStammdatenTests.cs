/*
 * Integration tests for BrieStammdatenPruefer. It checks the staged import rows of import run 50
 * that have import status 3. It then creates or completes the master data those rows name (heels,
 * colours, materials, services, merchandise groups, size scales, suppliers with addresses) and
 * writes the resulting keys back into the rows. The constructor rebuilds the reference tables
 * before every test.
 */
using System;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>Die Stammdaten, die die geprueften Standardbridge-Zeilen nennen, anlegen oder ergaenzen (BrieStammdatenPruefer).</summary>
    [Collection("Datenbank")]
    public class BrieStammdatenTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs every time. It seeds
        /// colour 13 with the placeholder 'N.N.', material L1, company settings (language D,
        /// country DE, currency EUR), VAT keys 2 and 3, FEDAS use and code 312100.
        /// </summary>
        public BrieStammdatenTests()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.brie; DELETE FROM dbo.absa; DELETE FROM dbo.farb; DELETE FROM dbo.matr; DELETE FROM dbo.serv;
DELETE FROM dbo.wgru; DELETE FROM dbo.grga; DELETE FROM dbo.lief; DELETE FROM dbo.adre; DELETE FROM dbo.mans; DELETE FROM dbo.mwkz;
DELETE FROM dbo.gebe; DELETE FROM dbo.fedas;
INSERT INTO dbo.farb (farb_mandant, farb_farbe, farb_bez) VALUES (1, '13', 'N.N.');
INSERT INTO dbo.matr (matr_mandant, matr_matr, matr_bez) VALUES (1, 'L1', 'Lack');
INSERT INTO dbo.mans (mans_mandant, mans_spr, mans_land, mans_hauswaer) VALUES (1, 'D', 'DE', 'EUR');
INSERT INTO dbo.mwkz (mwkz_key_mwkz, mwkz_mwst_typ) VALUES (2, 2), (3, 1);
INSERT INTO dbo.gebe (gebe_key_gebe, gebe_fedas) VALUES (1, true);
INSERT INTO dbo.fedas (fedas) VALUES ('312100');");
        }

        /// <summary>
        /// Every row belongs to run 50 with import status 3, the run the checker is called with.
        /// Column names and values are pasted into the SQL as given.
        /// </summary>
        private static void _Zeile(int key, string spalten, string werte)
        {
            Datenbank.Fuehre($"INSERT INTO dbo.brie (brie_key_brie, brie_key_brik, brie_importstatus, {spalten}) VALUES ({key}, 50, 3, {werte})");
        }

        private static object _Wert(string sql)
        {
            return Datenbank.Skalar(sql);
        }

        [Fact]
        public void LegtFehlendeStammdatenAnErgaenztVorhandeneUndTraegtSieInDieZeilenEin()
        {
            // Row 1 names every kind of master data. Supplier key -1 leaves the supplier to be
            // found or created from manufacturer 815.
            _Zeile(1, "brie_absa_absa, brie_absa_bez, brie_farb_farbe, brie_farb_bez, brie_matr_bez, brie_serv_bez, brie_warengrp, brie_gg, brie_fedasrefgg, brie_fedasherkunft, brie_key_lief, brie_hersteller_nr, brie_hersteller_bez, brie_hersteller_gln",
                "'A1', 'Absatz hoch', '12', '', 'Leder', 'Pflege', '312100', 'FG01', 'REF1', 2, -1, 815, 'Neue Schuh GmbH', '4000002000004'");
            // Row 2 names the existing colour 13 with a real description and the same
            // manufacturer.
            _Zeile(2, "brie_farb_farbe, brie_farb_bez, brie_key_lief, brie_hersteller_nr", "'13', 'Rot', -1, 815");

            var ergebnis = new BrieStammdatenPruefer().PrufeStammdatenFuerErfolgreichImportierteArtikel(Datenbank.Parameter, 50);

            Assert.True(ergebnis.Erfolgreich(), ergebnis.ToString());
            Assert.Equal("Absatz hoch", _Wert("SELECT absa_bez FROM dbo.absa WHERE absa_mandant = 1 AND absa_absa = 'A1'"));
            // Colour 12 is created; since its description is empty, it gets 'N.N.'.
            Assert.Equal("N.N.", _Wert("SELECT farb_bez FROM dbo.farb WHERE farb_farbe = '12'"));
            // The placeholder is also written back into the import row.
            Assert.Equal("N.N.", _Wert("SELECT brie_farb_bez FROM dbo.brie WHERE brie_key_brie = 1"));
            // The existing colour 13 had only the placeholder, so row 2's 'Rot' replaces it.
            Assert.Equal("Rot", _Wert("SELECT farb_bez FROM dbo.farb WHERE farb_farbe = '13'"));
            // A material given only by description is created under code L2, since L1 is already
            // taken.
            Assert.Equal("Leder", _Wert("SELECT matr_bez FROM dbo.matr WHERE matr_matr = 'L2'"));
            Assert.Equal("L2", _Wert("SELECT brie_matr_matr FROM dbo.brie WHERE brie_key_brie = 1"));
            Assert.Equal("Pflege", _Wert("SELECT serv_bez FROM dbo.serv, dbo.brie WHERE brie_key_brie = 1 AND serv_key_serv = brie_key_serv AND serv_serv = brie_serv_serv"));
            // The new merchandise group gets a generated name, its FEDAS code and VAT key 3, the
            // key seeded with type 1.
            Assert.Equal(3, Convert.ToInt32(_Wert("SELECT wgru_key_mwkz FROM dbo.wgru WHERE wgru_warengrp = '312100' AND wgru_bez = 'Warengruppe 312100' AND wgru_fedas = '312100'")));
            // The new size scale keeps FG01 as its origin and REF1 as its reference, and the row's
            // size scale is set to its code.
            Assert.Equal("FG01", _Wert("SELECT grga_gg_herkunft FROM dbo.grga, dbo.brie WHERE brie_key_brie = 1 AND grga_gg = brie_gg AND grga_fedasrefgg = 'REF1'"));
            // The new supplier's short name is cut to 12 characters ('Neue Schuh GmbH' becomes
            // 'Neue Schuh G'). Its currency comes from the company settings.
            var keyLief = Convert.ToInt32(_Wert("SELECT lief_key_lief FROM dbo.lief WHERE lief_lief = 815 AND lief_kurz = 'Neue Schuh G' AND lief_ilnummer = '4000002000004' AND lief_waer = 'EUR'"));
            // The address shares the supplier's key and takes the company country.
            Assert.Equal("Neue Schuh GmbH", _Wert($"SELECT adre_name1 FROM dbo.adre WHERE adre_key_adre = {keyLief} AND adre_land = 'DE' AND adre_memo = 'Standard Bridge'"));
            // Both rows name manufacturer 815 and end up on the same new supplier; no second
            // supplier is created.
            Assert.Equal(2L, _Wert($"SELECT COUNT(*) FROM dbo.brie WHERE brie_key_lief = {keyLief} AND brie_hersteller_bez = 'Neue Schuh GmbH'"));
        }

        [Fact]
        public void OhneGepruefteZeilenSchlaegtDiePruefungFehl()
        {
            // The constructor inserted no import rows, so there is nothing to check.
            var ergebnis = new BrieStammdatenPruefer().PrufeStammdatenFuerErfolgreichImportierteArtikel(Datenbank.Parameter, 50);

            Assert.True(ergebnis.Fehlerhaft());
            Assert.Contains("keine Artikel angelegt", ergebnis.ToString());
        }

        [Fact]
        public void EineUngueltigeFarbnummerLaesstDieZeileScheitern()
        {
            // 'RT' is not a numeric colour number.
            _Zeile(1, "brie_farb_farbe, brie_farb_bez", "'RT', 'Rot'");

            var ergebnis = new BrieStammdatenPruefer().PrufeStammdatenFuerErfolgreichImportierteArtikel(Datenbank.Parameter, 50);

            // A bad row does not fail the whole check; only that row is marked.
            Assert.True(ergebnis.Erfolgreich(), ergebnis.ToString());
            // The row's import status drops from 3 to 2, and colour 'RT' is never created.
            Assert.Equal(2, Convert.ToInt32(_Wert("SELECT brie_importstatus FROM dbo.brie WHERE brie_key_brie = 1")));
            Assert.Equal(0L, _Wert("SELECT COUNT(*) FROM dbo.farb WHERE farb_farbe = 'RT'"));
        }

        [Fact]
        public void VorhandeneLieferantenUndGroessengaengeWerdenZugeordnetStattNeuAngelegt()
        {
            // Supplier 9 already has the row's GLN, and size scale '77' already has origin FG01.
            Datenbank.Fuehre(@"INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_lief, lief_kurz, lief_ilnummer) VALUES (1, 9, 90, 'Alt', '4000002000004');
INSERT INTO dbo.grga (grga_mandant, grga_gg, grga_gg_herkunft) VALUES (1, '77', 'FG01');");
            _Zeile(1, "brie_gg, brie_fedasrefgg, brie_fedasherkunft, brie_key_lief, brie_hersteller_gln", "'FG01', 'REF1', 2, -1, '4000002000004'");

            var ergebnis = new BrieStammdatenPruefer().PrufeStammdatenFuerErfolgreichImportierteArtikel(Datenbank.Parameter, 50);

            Assert.True(ergebnis.Erfolgreich(), ergebnis.ToString());
            // The row takes the existing supplier's key, number and short name, and size scale 77.
            Assert.Equal(1L, _Wert("SELECT COUNT(*) FROM dbo.brie WHERE brie_key_lief = 9 AND brie_hersteller_nr = 90 AND brie_hersteller_bez = 'Alt' AND brie_gg = '77'"));
            // The counts of 1 show that neither a supplier nor a size scale was added.
            Assert.Equal(1L, _Wert("SELECT COUNT(*) FROM dbo.lief"));
            Assert.Equal(1L, _Wert("SELECT COUNT(*) FROM dbo.grga"));
        }

        [Fact]
        public void EinUnerwarteterFehlerEinesAktualisierersLaesstDiePruefungScheitern()
        {
            // Without company settings, creating a supplier cannot complete.
            Datenbank.Fuehre("DELETE FROM dbo.mans");
            _Zeile(1, "brie_key_lief, brie_hersteller_nr, brie_hersteller_bez, brie_farb_farbe, brie_farb_bez", "-1, 815, 'Neue Schuh GmbH', '14', 'Gelb'");

            var ergebnis = new BrieStammdatenPruefer().PrufeStammdatenFuerErfolgreichImportierteArtikel(Datenbank.Parameter, 50);

            // The result is fatal, and no supplier row is left behind.
            Assert.True(ergebnis.FatalFehlerhaft(), ergebnis.ToString());
            Assert.Equal(0L, _Wert("SELECT COUNT(*) FROM dbo.lief"));
            // Colour 14, handled in the same run, is still created, so work done by other updaters
            // is kept.
            Assert.Equal("Gelb", _Wert("SELECT farb_bez FROM dbo.farb WHERE farb_farbe = '14'"));
        }
    }
}
