/*
 * Tests creating articles from checked import rows, including prices, EANs, image copying and
 * opening stock. Each instance gets unique temporary image and transfer directories. The
 * constructor clears the tables involved and seeds options pointing at those directories, plus a
 * layout, season, tax, branches, size set, calculation and price list. _Zeile inserts one row
 * under import header 60 for article key 500. The facts then run the full creation, the image copy
 * on its own, or a creation where the article number already exists.
 */
using System;
using System.IO;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>Artikel aus geprueften Standardbridge-Zeilen anlegen, mit Preisen, EANs, Bild und Anfangsbestand (AutoBridgeArtikelAnlageImplementation).</summary>
    [Collection("Datenbank")]
    public class AutoBridgeArtikelAnlageTests
    {
        /// <summary>
        /// A fresh Guid per test instance keeps directories from different facts or runs from
        /// colliding.
        /// </summary>
        private readonly string _Transfer = Path.Combine(Path.GetTempPath(), "sbd-transfer-" + Guid.NewGuid().ToString("N"));
        private readonly string _Bilder = Path.Combine(Path.GetTempPath(), "sbd-bilder-" + Guid.NewGuid().ToString("N"));

        public AutoBridgeArtikelAnlageTests()
        {
            Directory.CreateDirectory(_Bilder);
            // The option rows store the two directory paths, so the implementation finds them
            // through the database, not through constants. The layout is a separator followed by a
            // two-place running number.
            Datenbank.Fuehre($@"DELETE FROM dbo.brie; DELETE FROM dbo.opti; DELETE FROM dbo.arau; DELETE FROM dbo.sais; DELETE FROM dbo.mans; DELETE FROM dbo.mwkz;
DELETE FROM dbo.mwst; DELETE FROM dbo.gebe; DELETE FROM dbo.fili; DELETE FROM dbo.grps; DELETE FROM dbo.kalk; DELETE FROM dbo.prlp; DELETE FROM dbo.agru;
DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.aean; DELETE FROM dbo.arek; DELETE FROM dbo.arvk; DELETE FROM dbo.abes; DELETE FROM dbo.bkor; DELETE FROM dbo.fwgr;
INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 26, '0'), (1, 5000, '{_Bilder}'), (1, 5002, '{_Transfer}');
INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200);
INSERT INTO dbo.sais (sais_mandant, sais_key_saison, sais_saison, sais_jzkz) VALUES (1, 4, 2, 6);
INSERT INTO dbo.mans (mans_mandant, mans_hauswaer) VALUES (1, 'EUR');
INSERT INTO dbo.mwkz (mwkz_key_mwkz, mwkz_mwst_typ) VALUES (2, 2);
INSERT INTO dbo.mwst (mwst_key_mwst, mwst_key_mwkz, mwst_proz, mwst_ab) VALUES (1, 2, 19, '2000-01-01');
INSERT INTO dbo.gebe (gebe_key_gebe, gebe_fedas) VALUES (1, false);
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili) VALUES (1, 10, 0), (1, 11, 1);
INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'G1', 1, '40'), (1, 'G1', 2, '41');
INSERT INTO dbo.kalk VALUES (1, 1, 0, '', 1000, 2.5);
INSERT INTO dbo.prlp VALUES (1, 3, '1', 100)");
        }

        /// <summary>
        /// vkSoll is spliced into the SQL unquoted, so callers pass either a numeric literal or
        /// "NULL". Every row gets the same header, article key 500, purchase price 20, size set G1
        /// and branch number 1.
        /// </summary>
        private static void _Zeile(int key, byte posRef, string groesse, string ean, string vkSoll, int bestand)
        {
            Datenbank.Fuehre($@"INSERT INTO dbo.brie (brie_key_brie, brie_key_brik, brie_importstatus, brie_key_agru, brie_key_lief, brie_key_saison, brie_sais_sais,
brie_anr, brie_modell, brie_gg, brie_groesse, brie_pos_ref, brie_hersteller_gtin, brie_ek_brutto, brie_vk_soll, brie_mwst_proz, brie_warengrp, brie_filiale, brie_bestand)
VALUES ({key}, 60, 3, 500, 7, 4, 2, '', 'Pumps', 'G1', '{groesse}', {posRef}, '{ean}', 20, {vkSoll}, 19, '312', 1, {bestand})");
        }

        [Fact]
        public void LegtArtikelMitPreisenEansUndAnfangsbestandAn()
        {
            _Zeile(1, 1, "40", "4006381333931", "NULL", 2);
            _Zeile(2, 2, "41", "4006381333948", "NULL", 3);

            // The matchcode counter starts at 0, and header 60 is linked to the file name passed
            // to ArtikelAnlegen.
            Datenbank.Fuehre(@"DELETE FROM dbo.brik; DELETE FROM dbo.refe_agmc; INSERT INTO dbo.refe_agmc VALUES (1, 0);
INSERT INTO dbo.brik (brik_key_brik, brik_mandant, brik_dateiname, brik_importstatus) VALUES (60, 1, 'b.csv', 3)");

            var ergebnis = new AutoBridgeImplementation().ArtikelAnlegen(Datenbank.Parameter, "b.csv");

            Assert.True(ergebnis.Erfolgreich(), ergebnis.Fehler?.ToString());
            Assert.Equal((byte)ImportStatus.IstImportiert, ergebnis.Inhalt.BrikImportstatus);
            // The article's matchcode must equal the counter's value after creation, so the
            // counter is advanced and its new value used.
            Assert.Equal(Datenbank.Skalar("SELECT agru_matchcode FROM dbo.agru"), Datenbank.Skalar("SELECT refe_zaehler FROM dbo.refe_agmc"));
            // Tax key 2 follows from the 19 % rate, and the value 6 comes from the season row for
            // key 4.
            Assert.Equal("Pumps", Datenbank.Skalar("SELECT agru_bez FROM dbo.agru WHERE agru_key_agru = 500 AND agru_key_mwkz = 2 AND agru_jzkz = 6"));
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.aean WHERE aean_key_agru = 500"));
            // With no target price given, the price is 20 × 2.5 = 50, using the factor from the
            // calculation row and price list 3.
            Assert.Equal(50m, Datenbank.Skalar("SELECT MAX(arvk_vk_soll) FROM dbo.arvk WHERE arvk_key_agru = 500 AND arvk_aufs = 2.5 AND arvk_key_prlp = 3"));
            // Branch number 1 in the rows maps to branch key 11, and the opening stock is 2 + 3 =
            // 5.
            Assert.Equal(5m, Datenbank.Skalar("SELECT SUM(abes_m_bestand) FROM dbo.abes WHERE abes_key_agru = 500 AND abes_key_fili = 11"));
            // One booking per row with stock is expected, so two in total.
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.bkor WHERE bkor_key_agru = 500 AND bkor_buchart = 7"));
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.brie WHERE brie_importstatus = 8"));
        }

        [Fact]
        public void KopiertDasBildNurAusDemTransferpfadUnterDemMatchcode()
        {
            var quelle = Path.Combine(_Transfer, "Standardbridge", "Bilder");
            Directory.CreateDirectory(quelle);
            // A real JPEG is written so the copy works on an existing image file in the transfer
            // subfolder Standardbridge/Bilder.
            using (var bild = new System.Drawing.Bitmap(800, 600))
            {
                bild.Save(Path.Combine(quelle, "x.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            _Zeile(1, 1, "40", "4006381333931", "60", 0);
            Datenbank.Fuehre("UPDATE dbo.brie SET brie_bildname = 'x.jpg', brie_matchcode = 77, brie_fehlermeldung = ''");
            var verwalter = new AutoBridgeBilderVerwalter();
            var brie = new BrieImplementation().ErmittleAnzulegendeArtikel(Datenbank.Parameter, 60, 10);

            // Rows are grouped by article key and the first group is passed. The copied file is
            // named after matchcode 77 followed by "01".
            var bildname = verwalter.ErstelleBildNameUndKopiereBild(Datenbank.Parameter, System.Linq.Enumerable.First(System.Linq.Enumerable.GroupBy(brie, x => x.brie_key_agru)), 77);
            // A name that climbs two directories out of the image source folder must not be
            // copied.
            brie[0].brie_bildname = Path.Combine("..", "..", "geheim.jpg");
            var ausserhalb = verwalter.ErstelleBildNameUndKopiereBild(Datenbank.Parameter, System.Linq.Enumerable.First(System.Linq.Enumerable.GroupBy(brie, x => x.brie_key_agru)), 78);

            Assert.Equal("7701.jpg", bildname);
            Assert.True(File.Exists(Path.Combine(_Bilder, "7701.jpg")));
            // For that path nothing is returned and no file is created under matchcode 78.
            Assert.Null(ausserhalb);
            Assert.False(File.Exists(Path.Combine(_Bilder, "7801.jpg")));
        }

        [Fact]
        public void EinVorhandenerArtikelWirdNichtNochEinmalAngelegt()
        {
            // An article with number 'A-1' and matchcode 30 already exists. The import row is
            // given the same number.
            Datenbank.Fuehre(@"INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_matchcode) VALUES (1, 300, 'A-1', 30);
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus) VALUES (1, 300, 1)");
            _Zeile(1, 1, "40", "4006381333931", "60", 0);
            Datenbank.Fuehre("UPDATE dbo.brie SET brie_anr = 'A-1'");

            var ergebnis = new AutoBridgeArtikelAnlageImplementation().LegeArtikelAn(Datenbank.Parameter, new Brik { brik_key_brik = 60 });

            Assert.True(ergebnis.Erfolgreich(), ergebnis.ToString());
            // The row is linked to the existing article key 300 and takes its matchcode, and no
            // second article is inserted.
            Assert.Equal(300, Datenbank.Skalar("SELECT brie_key_agru FROM dbo.brie WHERE brie_importstatus = 9 AND brie_matchcode = 30"));
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.agru"));
        }
    }
}
