/*
 * Covers article maintenance on the shared test database. It tests Fedas group and gender lookups,
 * delete checks, stock-booking and size-range queries, index and article-number checks, and change
 * detection with the brie follow-up. It also covers supplier change, image storing, price and
 * campaign queries, marketplace filters, default values, and saving, copying and deleting whole
 * articles. Each test seeds its tables by SQL and checks the outcome by SQL again. Some tests call
 * implementations directly, while others go through the service contract obtained with
 * Dienste.Kanal.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Artikelverwaltung;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Shares one xUnit collection with the other database tests, so they do not run in parallel
    /// against the same tables.
    /// </summary>
    [Collection("Datenbank")]
    public class ArtikelTests
    {
        /// <summary>
        /// The assertions rely on this parameter carrying Mandant 1 and Editor 7, as the seeded
        /// rows and the permission check further down show.
        /// </summary>
        private static ServerParameter P => Datenbank.Parameter;

        [Fact]
        public void FedasWarengruppeUndGeschlecht()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.fwgr; DELETE FROM dbo.fges; DELETE FROM dbo.ages;
                INSERT INTO dbo.fwgr VALUES (1, '123456', 'WG1'), (2, '123456', 'WG2');
                INSERT INTO dbo.fges VALUES ('123456', 2); INSERT INTO dbo.ages VALUES (1, 2)");
            var fwgr = new FwgrImplementation();
            // WG1 comes back, not WG2. A five-digit code and an unknown code both yield an empty
            // string, not null.
            Assert.Equal("WG1", fwgr.ErmittleWarengruppeFuer(P, "123456"));
            Assert.Equal(string.Empty, fwgr.ErmittleWarengruppeFuer(P, "12345"));
            Assert.Equal(string.Empty, fwgr.ErmittleWarengruppeFuer(P, "654321"));

            var zuordner = new FedasGeschlechtZuordner();
            zuordner.InitialisiereImplementation(DatenzugriffFabrik.ErzeugeDbZugriff());
            var artikel = new Artikeldaten { Grunddaten = new Agru { agru_fedas = "123456" }, Ausfuehrung = new Aaus { aaus_mandant = 1, aaus_key_agru = 10 } };
            // fges maps code 123456 to gender 2, which lands on attributes that end with status
            // Angelegt.
            zuordner.OrdneZu(P, artikel);
            Assert.Equal(2, artikel.Attribute.attr_geschlecht);
            Assert.Equal(ElementStatus.Angelegt, artikel.Attribute.Status);
            artikel.Attribute.attr_geschlecht = 1;
            // A gender that is already set is kept on the second call.
            zuordner.OrdneZu(P, artikel);
            Assert.Equal(1, artikel.Attribute.attr_geschlecht);
            var ohneFedas = new Artikeldaten { Grunddaten = new Agru { agru_fedas = "999999" }, Ausfuehrung = new Aaus() };
            // A code without an fges row leaves the gender null.
            zuordner.OrdneZu(P, ohneFedas);
            Assert.Null(ohneFedas.Attribute.attr_geschlecht);
        }

        [Fact]
        public void ArtikelLoeschenPruefenUndKennzeichnen()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.abes; DELETE FROM dbo.blgp; DELETE FROM dbo.aean;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr) VALUES (1, 10, 'A10'), (1, 11, 'A11'), (1, 12, 'A12'), (1, 13, 'A13');
                UPDATE dbo.agru SET agru_deldat = now() WHERE agru_key_agru = 13;
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_reserviert) VALUES (1, 1, 10, 1, 1, 0, 1), (1, 2, 10, 1, 2, 2, 0);
                INSERT INTO dbo.blgp VALUES (1, 1, 11, false), (1, 2, 12, true);
                INSERT INTO dbo.aean (aean_mandant, aean_key_agru, aean_key_aaus, aean_pos_ref, aean_ean13) VALUES (1, 12, 1, 1, '4000000000012')");
            var dienst = new ArtikelloeschenImplementation();
            // Article 10 has a reservation in branch 1 and stock 2 in branch 2, and the assertion
            // expects two messages, one of them about reservations.
            var fehler = dienst.Loesche(P, 10);
            Assert.Equal(2, fehler.Fehlermeldungen.Count);
            Assert.Contains("Reservierungen", fehler.Anzeigetext());
            // Article 11 is referenced by a blgp row with false in its last column and is refused
            // because of open documents.
            Assert.Contains("offenen Belegen", dienst.Loesche(P, 11).Anzeigetext());
            // Article 12 only has a blgp row with true, so deletion goes through: deldat is set
            // and its EAN row is removed.
            var ergebnis = dienst.Loesche(P, 12);
            Assert.False(ergebnis.HatFehler());
            Assert.Equal("11", ergebnis.EingefuegterSchluessel);
            Assert.Equal(true, Datenbank.Skalar("SELECT agru_deldat IS NOT NULL FROM dbo.agru WHERE agru_key_agru = 12"));
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.aean"));
        }

        [Fact]
        public void BestandsbuchungenUndMinMaxGroessen()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.bkor; DELETE FROM dbo.grps;
                INSERT INTO dbo.bkor (bkor_mandant, bkor_key_agru, bkor_key_aaus, bkor_bestandsart, bkor_buchart, bkor_datum) VALUES (1, 10, 1, 'B', 1, now()), (1, 10, 2, 'D', 2, now());
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'D', 1, '36'), (1, 'D', 2, '37'), (1, 'D', 3, '38'), (2, 'D', 3, 'X')");
            var mengen = new MengenPruefer();
            mengen.Initialisiere(DatenzugriffFabrik.ErzeugeDbZugriff());
            // The bkor row for aaus 1 counts as a stock booking, while the row for aaus 2, with
            // bestandsart D and buchart 2, does not.
            mengen.Pruefe(P, 10, 1);
            Assert.True(mengen.HatBestandsbuchungen);
            mengen.Pruefe(P, 10, 2);
            Assert.False(mengen.HatBestandsbuchungen);

            var groessen = new ArtikelMinMaxGroessenErmittler();
            // With 1, 3 and run D the result spans 36 to 38 from the Mandant 1 rows; the 'X' row
            // of Mandant 2 is not used.
            groessen.ErmittelGroessenFuer(P, 1, 3, "D");
            Assert.Equal("36", groessen.MinGroesse);
            Assert.Equal("38", groessen.MaxGroesse);
        }

        [Fact]
        public void MinMaxIndexPruefen()
        {
            var pruefer = new MinMaxPruefer();
            var artikel = new Artikel { Grunddaten = new Agru(), Ausfuehrung = new Aaus { aaus_min_index = 2, aaus_max_index = 5 } };
            // An article that is not an EDI article has its indices checked.
            Assert.False(pruefer.MussDerMinMaxIndexNichtGeprueftWerden(artikel));
            var bestand = new MinMaxIndex { MinIndex = 3, MaxIndex = 6 };
            // Against the stock range 3 to 6, the article's indices 2 and 5 give 2 from the min
            // check and null from the max check.
            Assert.Equal((byte?)2, pruefer.PruefeMinIndex(P, artikel, bestand));
            Assert.Null(pruefer.PruefeMaxIndex(P, artikel, bestand));
            artikel.Grunddaten.agru_edi_artikel = true;
            // Marking the article as an EDI article switches the check off.
            Assert.True(pruefer.MussDerMinMaxIndexNichtGeprueftWerden(artikel));
        }

        [Fact]
        public void ArtikelnummerPruefen()
        {
            var pruefer = new ArtikelnummerPruefer();
            // A number that is only a blank, one with an inner blank and one with '~' are all
            // refused.
            Assert.True(pruefer.Pruefe(P, new Artikel { Grunddaten = new Agru { agru_anr = " " } }).HatFehler());
            Assert.Contains("Leerzeichen", pruefer.Pruefe(P, new Artikel { Grunddaten = new Agru { agru_anr = "A 1" } }).Anzeigetext());
            Assert.True(pruefer.Pruefe(P, new Artikel { Grunddaten = new Agru { agru_anr = "A1~" } }).HatFehler());
        }
    

        private static Artikeldaten _BearbeiteterArtikel(AenderungsErmittler ermittler)
        {
            // Loads article 20, variant 1 as stored, then changes the size run from D to E. The
            // empty Artikelpreise is the object on which the size-run flag is later set.
            var artikel = ermittler.LadeOriginalartikel(P, 20, 1);
            artikel.Grunddaten.agru_gg = "E";
            artikel.Artikelpreise = new Artikelpreise();
            return artikel;
        }

        [Fact]
        public void AenderungenBuchenUndEdiZuordnungNachziehen()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.ambm; DELETE FROM dbo.bkor; DELETE FROM dbo.brie;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg, agru_key_lief, agru_branche) VALUES (1, 20, 'A20', 'D', 5, 'B1');
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 20, 1, 'rot'), (1, 20, 2, 'blau');
                INSERT INTO dbo.attr (attr_mandant, attr_key_agru, attr_key_aaus) VALUES (1, 20, 1);
                INSERT INTO dbo.brie (brie_key_brie, brie_key_brik, brie_key_lief, brie_key_agru, brie_gg, brie_mandant) VALUES (1, 1, 5, 20, 'D', 1), (2, 1, 5, 21, 'D', 1), (3, 1, 5, 20, 'D', 2)");
            // Seed note: brie rows 1 and 3 both point at article 20, but only row 1 belongs to
            // Mandant 1; row 2 belongs to article 21.
            var ermittler = new AenderungsErmittler();
            var artikel = _BearbeiteterArtikel(ermittler);
            // Branche is not one of the fields brie follows, so this change appears in the change
            // list but never reaches brie.
            artikel.Grunddaten.agru_branche = "B2";
            var bucher = new AenderungsBucher(new MengenPruefer(), ermittler, new AenderungsAusfuehrer(), new EdiZuordnungAusAenderungAktualisierer());
            bucher.InitialisiereBucher(DatenzugriffFabrik.ErzeugeDbZugriff());
            Assert.False(bucher.LadeOriginalartikel(P, artikel).HatFehler());
            // LadeOriginalartikel compares against the stored D and sets the flag on
            // Artikelpreise.
            Assert.True(artikel.Artikelpreise.GroessengangHatSichGeaendert);
            var aenderungen = ermittler.Ermittle(P, artikel);
            Assert.Equal(new[] { "agru_branche", "agru_gg" }, aenderungen.Select(x => x.Feldname).OrderBy(x => x));
            // Only the size-run change also carries a bkor change, named bkor_gg.
            Assert.Equal("bkor_gg", aenderungen.Single(x => x.Bkor != null).Bkor.Feldname);

            Assert.False(bucher.Buche(P, artikel).HatFehler());
            // Only the brie row with this Mandant and article moves to E; rows 2 and 3 stay D.
            Assert.Equal("E", Datenbank.Skalar("SELECT brie_gg FROM dbo.brie WHERE brie_key_brie = 1"));
            Assert.Equal("DD", Datenbank.Skalar("SELECT string_agg(brie_gg, '') FROM dbo.brie WHERE brie_key_brie IN (2, 3)"));

            // Mit Bestandsbuchungen darf der Groessengang nicht geaendert werden, eine reine Bezeichnung schon.
            Datenbank.Fuehre(@"INSERT INTO dbo.bkor (bkor_mandant, bkor_key_agru, bkor_key_aaus, bkor_bestandsart, bkor_buchart, bkor_datum) VALUES (1, 20, 1, 'B', 1, now());
                UPDATE dbo.brie SET brie_gg = 'D'");
            artikel = _BearbeiteterArtikel(ermittler);
            bucher.LadeOriginalartikel(P, artikel);
            // With a bkor booking present, the size-run change is refused with
            // BkorProblemNichtUnterstuetzt and brie keeps D.
            Assert.Equal(FehlerNummer.BkorProblemNichtUnterstuetzt, bucher.Buche(P, artikel).Fehlermeldungen.Single().Nummer);
            Assert.Equal("D", Datenbank.Skalar("SELECT brie_gg FROM dbo.brie WHERE brie_key_brie = 1"));
            artikel.Grunddaten.agru_gg = "D";
            artikel.Grunddaten.agru_anr = "A20N";
            // Back on D, only the article number changes, which is allowed and reaches brie_anr.
            Assert.False(bucher.Buche(P, artikel).HatFehler());
            Assert.Equal("A20N", Datenbank.Skalar("SELECT brie_anr FROM dbo.brie WHERE brie_key_brie = 1"));
        }

        [Fact]
        public void LieferantenwechselSchreibtDieDispositionenUmUndDruckWieVerlangt()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.ambm; DELETE FROM dbo.bkor; DELETE FROM dbo.brie; DELETE FROM dbo.abes; DELETE FROM dbo.drjo;
                DELETE FROM dbo.arau; INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200);
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg, agru_key_lief) VALUES (1, 20, 'A20', 'D', 5);
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus) VALUES (1, 20, 1);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 2, 20, 1, 3, 4);
                INSERT INTO dbo.bkor (bkor_mandant, bkor_key_agru, bkor_key_aaus, bkor_bestandsart, bkor_buchart, bkor_datum, bkor_key_lief) VALUES
                    (1, 20, 1, 'D', 2, now() - interval '1 year', 5), (1, 20, 1, 'D', 2, now(), 5), (1, 20, 2, 'B', 1, now(), 5)");
            // Loads and saves through the service contract, the same way a client does.
            var dienst = Dienste.Kanal<IArtikelService>("ArtikeldatenImplementation");
            var filter = new List<Filterkriterium> { new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "agru_key_agru", Wert = 20 } };
            var artikel = dienst.HoleAlleFuerFilter(P, filter).Single();
            // Both the article and its Grunddaten are marked changed before the supplier is
            // switched.
            artikel.Status = artikel.Grunddaten.Status = ElementStatus.Geaendert;
            artikel.Grunddaten.agru_key_lief = 6;
            dienst.SpeichereArtikel(P, artikel);
            // Both bkor rows of aaus 1, including the one from a year ago, move to supplier 6. The
            // row for aaus 2, which has no aaus record, keeps 5.
            Assert.Equal("1:6,1:6,2:5", Datenbank.Skalar("SELECT string_agg(bkor_key_aaus || ':' || bkor_key_lief, ',' ORDER BY bkor_key_aaus, bkor_key_lief) FROM dbo.bkor"));

            artikel.Grunddaten.agru_libez = "Neu";
            // Asking for labels and cards makes the save write print jobs to drjo.
            artikel.AenderungsInfo = new AenderungsInfo { Etiketten = true, Karteikarten = true };
            dienst.SpeichereArtikel(P, artikel);
            // The label job takes branch 2, size 3 and the stock 4 from abes. The card job has
            // branch and size 0 and quantity 1.
            Assert.Equal("E2/3:4.000,K0/0:1.000", Datenbank.Skalar("SELECT string_agg(drjo_art || drjo_key_fili || '/' || drjo_pos_ref || ':' || drjo_menge, ',' ORDER BY drjo_art) FROM dbo.drjo WHERE drjo_key_agru = 20"));
        }

        [Fact]
        public void NeuerArtikelSpeichertSeinBildHoechstens50KbGross()
        {
            // The path keeps a trailing separator before it is written into opti.
            var ordner = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "art-bild-" + System.Guid.NewGuid().ToString("N")) + System.IO.Path.DirectorySeparatorChar;
            System.IO.Directory.CreateDirectory(ordner);
            // opti entry 5001 holds the image folder that the save writes to.
            Datenbank.Fuehre($@"DELETE FROM dbo.opti; DELETE FROM dbo.arau; INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200);
                INSERT INTO dbo.opti VALUES (1, 5001, '', '{ordner}', NULL)");
            var artikel = Dienste.Kanal<IArtikeldatenStandardwerteService>("ArtikeldatenStandardwerteImplementation").ErzeugeArtikelMitStandardwerten(P, false);
            var zufall = new System.Random(1);
            using (var raster = new System.Drawing.Bitmap(160, 120))
            {
                // Noise from a fixed seed compresses poorly as JPEG and gives the same picture in
                // every run.
                for (var x = 0; x < 160; x++)
                    for (var y = 0; y < 120; y++)
                        raster.SetPixel(x, y, System.Drawing.Color.FromArgb(zufall.Next(256), zufall.Next(256), zufall.Next(256)));
                using (var bild = new System.Drawing.Bitmap(raster, 1600, 1200))
                using (var strom = new System.IO.MemoryStream())
                {
                    bild.Save(strom, System.Drawing.Imaging.ImageFormat.Jpeg);
                    artikel.Ausfuehrung.ArtikelImage = strom.ToArray();
                }
            }
            Dienste.Kanal<IArtikelService>("ArtikeldatenImplementation").SpeichereArtikel(P, artikel);
            // Exactly one file must land in the folder.
            var datei = System.IO.Directory.GetFiles(ordner).Single();
            using (var gespeichert = System.Drawing.Image.FromFile(datei))
            {
                // The stored image is 640 wide, two fifths of the 1600 uploaded.
                Assert.Equal(640, gespeichert.Width);
            }
            // The file must lie between 1 byte and 50 KB, that is 51200 bytes.
            Assert.InRange(new System.IO.FileInfo(datei).Length, 1, 50 * 1024);
            System.IO.Directory.Delete(ordner, true);
            Datenbank.Fuehre("DELETE FROM dbo.opti");
        }

        [Fact]
        public void ArtikelpreiseBestandUndBildEinerGroesse()
        {
            var ordner = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "artikelbilder-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(ordner);
            // Three bytes stand in for the image file; they are compared byte for byte, never
            // decoded.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(ordner, "a20.jpg"), new byte[] { 1, 2, 3 });
            Datenbank.Fuehre($@"DELETE FROM dbo.arvk; DELETE FROM dbo.arek; DELETE FROM dbo.abes; DELETE FROM dbo.opti;
                INSERT INTO dbo.opti VALUES (1, 5001, '', '{ordner}', NULL);
                INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab, arvk_vk_soll, arvk_vk_akt) VALUES
                    (1, 20, 1, 3, 2, '2026-01-01', 50, 45), (1, 20, 1, 3, 2, '2026-06-01', 60, 55), (1, 20, 1, 3, 4, '2026-01-01', 70, 70);
                INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_brutto, arek_netto, arek_rabatt) VALUES
                    (1, 20, 1, 3, '2025-12-01', 30, 25, 5), (1, 20, 1, 3, '2026-07-01', 40, 35, 0);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_verkauft) VALUES (1, 2, 20, 1, 3, 4, 9)");
            var artikel = new ArtikelSuche { agru_key_agru = 20, aaus_key_aaus = 1, aaus_bild_name = "a20.jpg" };
            // Prices are asked for branch 2, size 3, at a date after both branch 2 VK rows have
            // started and between the two EK rows.
            var verkauf = new ArtikelImplementation().HoleArtikelpreiseFuer(P, artikel, new GroesseSuche { grps_pos_ref = 3 }, 2, new System.DateTime(2026, 6, 15));
            // The later branch 2 row wins with 60 and 55; the branch 4 row with 70 is ignored.
            Assert.Equal(60m, verkauf.VkSoll);
            Assert.Equal(55m, verkauf.VkAkt);
            // The EK row that starts after the date is not used, so net 25 and discount 5 come
            // from the earlier one.
            Assert.Equal(25m, verkauf.EkNetto);
            Assert.Equal(5m, verkauf.Rabatt);
            // BestandVerkauf takes abes_m_bestand 4, not abes_m_verkauft 9.
            Assert.Equal(4, verkauf.BestandVerkauf);
            // The image is read from the opti folder by aaus_bild_name.
            Assert.Equal(new byte[] { 1, 2, 3 }, verkauf.ArtikelImage);
            // Before the first VK row starts, VkSoll comes back as 0.
            var ohnePreis = new ArtikelImplementation().HoleArtikelpreiseFuer(P, artikel, new GroesseSuche { grps_pos_ref = 3 }, 2, new System.DateTime(2025, 6, 1));
            Assert.Equal(0m, ohnePreis.VkSoll);
            Datenbank.Fuehre("DELETE FROM dbo.opti");
        }

        [Fact]
        public void PreisAktionNurImZeitraumUndOhneGeloeschtePosition()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.pmak; DELETE FROM dbo.pmap;
                INSERT INTO dbo.pmak (pmak_mandant, pmak_key_pmak, pmak_nummer, pmak_von, pmak_bis) VALUES (1, 1, 1, '2026-03-01', '2026-03-31');
                INSERT INTO dbo.pmap (pmap_mandant, pmap_key_pmap, pmap_key_pmak, pmap_key_agru, pmap_key_aaus, pmap_key_fili, pmap_pos_ref, pmap_deldat) VALUES
                    (1, 1, 1, 20, 1, 1, 1, NULL), (1, 2, 1, 20, 2, 1, 1, now())");
            var dienst = new ArtikelImplementation();
            // The last day of the campaign still counts at noon; the following day does not.
            Assert.True(dienst.IstArtikelInPreisAktion(P, 20, 1, new System.DateTime(2026, 3, 31, 12, 0, 0)));
            Assert.False(dienst.IstArtikelInPreisAktion(P, 20, 1, new System.DateTime(2026, 4, 1)));
            // The pmap row of aaus 2 carries a deldat, so that variant is outside the campaign.
            Assert.False(dienst.IstArtikelInPreisAktion(P, 20, 2, new System.DateTime(2026, 3, 15)));
        }

        [Fact]
        public void AktiveMarktplaetzeDerArtikelNachSpalteneinstellung()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.mapl; DELETE FROM dbo.aein; DELETE FROM dbo.ampl;
                INSERT INTO dbo.mapl VALUES (1, 'Schuhe.de'), (2, 'Otto');
                INSERT INTO dbo.aein (aein_kontext, aein_key_aein, aein_spalten) VALUES ('Merkmalsbearbeitung', 'mapl_1', 'S1'), ('Merkmalsbearbeitung', 'mapl_2', 'S2');
                INSERT INTO dbo.ampl VALUES (1, 20, 1, 1), (1, 20, 1, 2), (1, 22, 1, 1), (2, 21, 1, 1)");
            // Setting S1 in context Merkmalsbearbeitung maps to mapl_1, and only articles 20 and
            // 21 are asked for.
            var marktplaetze = new ArtikelImplementation().HoleAktiveMarktplaetzeFuerDieArtikel(P, "Merkmalsbearbeitung", "S1", new List<int> { 20, 21 });
            // Article 22 is not asked for and the row for article 21 starts with 2, so only
            // article 20 on marketplace 1 remains.
            var marktplatz = Assert.Single(marktplaetze);
            Assert.Equal(1, marktplatz.mapl_key_mapl);
            Assert.Equal(20, marktplatz.ampl_key_agru);
            Assert.True(marktplatz.mapl_aktiv);
        }

        [Fact]
        public void NeuerArtikelMitStandardwerten()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.farb; DELETE FROM dbo.sais; DELETE FROM dbo.jzkz; DELETE FROM dbo.risi; DELETE FROM dbo.opti; DELETE FROM dbo.mapl;
                DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.ambm;
                DELETE FROM dbo.arau; INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200);
                INSERT INTO dbo.farb (farb_mandant, farb_farbe, farb_bez, farb_standard) VALUES (1, 'SW', 'schwarz', true), (1, 'RT', 'rot', false);
                INSERT INTO dbo.sais (sais_mandant, sais_key_saison, sais_saison, sais_bez, sais_jzkz, sais_von) VALUES (1, 4, 26, 'Sommer 26', 2, CURRENT_DATE - 10), (1, 5, 27, 'Winter 26', 3, CURRENT_DATE + 10);
                INSERT INTO dbo.jzkz VALUES (1, 2, 'Sommer'), (1, 3, 'Winter');
                INSERT INTO dbo.risi VALUES (1, '3', 'normal', true), (1, '1', 'hoch', false);
                INSERT INTO dbo.opti VALUES (1, 543, '', '1', NULL);
                INSERT INTO dbo.mapl VALUES (1, 'Schuhe.de', true), (2, 'Otto', false)");
            var dienst = new ArtikeldatenStandardwerteImplementation();
            // The season that started 10 days ago is chosen over the one starting in 10 days, and
            // its jzkz 2 fills jzkz and its text.
            var neu = dienst.ErzeugeArtikelMitStandardwerten(P, false);
            // The farb row with farb_standard true supplies SW and its description.
            Assert.Equal("SW", neu.Ausfuehrung.aaus_farbe);
            Assert.Equal("schwarz", neu.Weitere.farb_bez);
            Assert.Equal(4, neu.Grunddaten.agru_key_saison);
            Assert.Equal("Sommer 26", neu.Grunddaten.agru_saisbez);
            Assert.Equal((byte)2, neu.Grunddaten.agru_jzkz);
            Assert.Equal("Sommer", neu.Weitere.jzkz_bez);
            // The risi row flagged true, '3', is taken.
            Assert.Equal("3", neu.Grunddaten.agru_risiko);
            Assert.Equal("normal", neu.Weitere.risi_bez);
            // aaus_onlineartikel is expected true with opti 543 holding '1', and the first variant
            // gets key 1.
            Assert.True(neu.Ausfuehrung.aaus_onlineartikel);
            Assert.Equal(1, neu.Ausfuehrung.aaus_key_aaus);
            Assert.False(string.IsNullOrEmpty(neu.Grunddaten.agru_anr));
            // mapl_aktiv follows the third column of each mapl row.
            Assert.Equal(new[] { true, false }, neu.Marktplaetze.OrderBy(x => x.mapl_key_mapl).Select(x => x.mapl_aktiv));

            // Gespeichert ueber den Vertrag, gehoert der neue Artikel mit Ausfuehrung und Attributen dem Mandanten des Aufrufs.
            var vertrag = Dienste.Kanal<IArtikelService>("ArtikeldatenImplementation");
            neu.Grunddaten.agru_gg = "D";
            vertrag.SpeichereArtikel(P, neu);
            // The filter list is empty, and Single holds because agru was cleared at the start.
            var gelesen = vertrag.HoleAlleFuerFilter(P, new List<Filterkriterium>()).Single();
            Assert.Equal(neu.Grunddaten.agru_anr, gelesen.Grunddaten.agru_anr);
            // attr_mandant 1 is the Mandant of P.
            Assert.Equal(1, gelesen.Attribute.attr_mandant);

            // Vorhandene Werte bleiben; ohne Standardfarbe bleibt die Farbe leer; gespeicherte Attribute bleiben
            Datenbank.Fuehre("UPDATE dbo.farb SET farb_standard = false");
            var attribute = new Attr { attr_oss = false };
            var artikel = new Artikeldaten { Status = ElementStatus.Geaendert, Grunddaten = new Agru { agru_anr = "X1", agru_key_saison = 5, agru_jzkz = 3, agru_risiko = "1" }, Ausfuehrung = new Aaus(), Attribute = attribute };
            // No farb row is standard any more, so the colour stays null, and the values already
            // set are kept.
            dienst.SetzeStandardwerte(P, artikel, true);
            Assert.Null(artikel.Ausfuehrung.aaus_farbe);
            Assert.Equal(5, artikel.Grunddaten.agru_key_saison);
            Assert.Equal((byte)3, artikel.Grunddaten.agru_jzkz);
            Assert.Equal("1", artikel.Grunddaten.agru_risiko);
            Assert.Equal("X1", artikel.Grunddaten.agru_anr);
            // Attributes that were set stay the same instance rather than being replaced.
            Assert.Same(attribute, artikel.Attribute);
            Assert.Null(artikel.Ausfuehrung.aaus_onlineartikel);
            Datenbank.Fuehre("DELETE FROM dbo.opti");
        }

        private static PreisPosition _NeuerPreis(decimal vk)
        {
            // The price starts in ten days, so it is a future price: EK net 20 and the given VK
            // for article 30, variant 1, size 0.
            var ab = System.DateTime.Today.AddDays(10);
            return new PreisPosition
            {
                Ek = new Arek { arek_mandant = 1, arek_key_agru = 30, arek_key_aaus = 1, arek_pos_ref = 0, arek_ab = ab, arek_netto = 20, Status = ElementStatus.Neu },
                Vk = new Arvk { arvk_mandant = 1, arvk_key_agru = 30, arvk_key_aaus = 1, arvk_pos_ref = 0, arvk_ab = ab, arvk_vk_akt = vk, Status = ElementStatus.Neu }
            };
        }

        [Fact]
        public void DerPreisPrueferNenntDasDatumDeutschObwohlErDieSpracheDerTexteSetzt()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.arvk; DELETE FROM dbo.arek;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_key_lief, agru_gg, agru_editor, agru_editdat) VALUES (1, 30, '-01', 5, 'D', 7, now());
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 30, 1, 'rot');
                INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_netto) VALUES (1, 30, 1, 0, current_date + 10, 20)");
            var filter = new List<Filterkriterium> { new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "agru_key_agru", Wert = 30 } };
            var artikel = (Artikeldaten)new ArtikeldatenImplementation().HoleAlleFuerFilter(P, filter).Single();
            artikel.Status = ElementStatus.Geaendert;
            artikel.Artikelpreise = new Artikelpreise { Status = ElementStatus.Geaendert };
            var preis = _NeuerPreis(99);
            // The position itself is marked new, as well as its EK and VK parts.
            preis.Status = ElementStatus.Neu;
            artikel.Artikelpreise.Preise.Add(preis);

            // Ueber WCF auf einem Thread des Hosts: der Pruefer setzt erst die Sprache der Texte, dann schreibt er das Datum.
            var fehler = Dienste.Kanal<IArtikelService>("ArtikeldatenImplementation").Speichere(P, artikel, new List<OffeneArtikelAuftragsPosition>());
            // dd.MM.yyyy treats the dots as literal characters, so the expected text does not
            // depend on the culture of the test thread. The arek row seeded at current_date + 10
            // is the price that already exists.
            Assert.Equal("Fuer den " + System.DateTime.Today.AddDays(10).ToString("dd.MM.yyyy") + " ist schon ein Preis vorhanden.", fehler.Fehlermeldungen.Single().Fehlermeldung);
        }

        [Fact]
        public void ArtikelSpeichernInEinerTransaktionKopierenUndLoeschen()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.arvk; DELETE FROM dbo.arek; DELETE FROM dbo.ampl; DELETE FROM dbo.abes; DELETE FROM dbo.blgp;
                DELETE FROM dbo.arau; INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200);
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_key_lief, agru_gg, agru_editor, agru_editdat) VALUES (1, 30, '-01', 5, 'D', 7, now());
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 30, 1, 'rot')");
            var dienst = new ArtikeldatenImplementation();
            var filter = new List<Filterkriterium> { new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "agru_key_agru", Wert = 30 } };
            var artikel = (Artikeldaten)dienst.HoleAlleFuerFilter(P, filter).Single();
            // The only article, edited by 7, is returned by its number '-01'.
            Assert.Equal("-01", dienst.HoleZuletztBearbeitetenArtikel(P));
            Datenbank.Fuehre("DELETE FROM dbo.bere; INSERT INTO dbo.bere VALUES (7, 'EkPreiseAnzeigen')");
            Assert.True(new AuthorizationService().HatSystemberechtigung(P, "EkPreiseAnzeigen"));
            // Editor 8 has no bere row for this right.
            Assert.False(new AuthorizationService().HatSystemberechtigung(new ServerParameter { Mandant = 1, Editor = 8 }, "EkPreiseAnzeigen"));

            artikel.Status = ElementStatus.Geaendert;
            artikel.Grunddaten.agru_libez = "Neu";
            artikel.Grunddaten.Status = ElementStatus.Geaendert;
            artikel.Artikelpreise = new Artikelpreise { Status = ElementStatus.Geaendert };
            artikel.Artikelpreise.Preise.Add(_NeuerPreis(99));
            // Marketplace 3, marked changed and active, adds an ampl row.
            artikel.Marktplaetze = new ElvoNex.GlobaleDefinitionen.Marktplaetze { new Marktplatz(new Mapl { mapl_key_mapl = 3, mapl_aktiv = true }) { Status = ElementStatus.Geaendert } };
            var fehler = dienst.Speichere(P, artikel);
            Assert.False(fehler.HatFehler(), fehler.Anzeigetext());
            // Name, VK 99.00 and one ampl row for marketplace 3 all come from one save.
            Assert.Equal("Neu 99.00 1", Datenbank.Skalar("SELECT agru_libez || ' ' || arvk_vk_akt || ' ' || (SELECT COUNT(*) FROM dbo.ampl WHERE ampl_key_agru = 30 AND ampl_key_mapl = 3) FROM dbo.agru JOIN dbo.arvk ON arvk_key_agru = agru_key_agru WHERE agru_key_agru = 30"));

            // Neuer Preis und Name, aber eine EAN, die die Datenbank ablehnt: die ganze Speicherung wird zurueckgenommen.
            var zweiter = (Artikeldaten)dienst.HoleAlleFuerFilter(P, filter).Single();
            zweiter.Status = ElementStatus.Geaendert;
            zweiter.Grunddaten.agru_libez = "Verworfen";
            zweiter.Grunddaten.Status = ElementStatus.Geaendert;
            zweiter.Artikelpreise = new Artikelpreise { Status = ElementStatus.Geaendert };
            zweiter.Artikelpreise.Preise.Add(_NeuerPreis(50));
            zweiter.AeanGroessenListe = new List<Aean> { new Aean { aean_pos_ref = 1, aean_ean13 = new string('4', 30), Status = ElementStatus.Neu } };
            Assert.True(dienst.Speichere(P, zweiter).HatFehler());
            // Neither the name 'Verworfen' nor the VK 50 reached the tables.
            Assert.Equal("Neu 99.00", Datenbank.Skalar("SELECT agru_libez || ' ' || arvk_vk_akt FROM dbo.agru JOIN dbo.arvk ON arvk_key_agru = agru_key_agru WHERE agru_key_agru = 30"));

            // A price valid since yesterday is added, so the article now has a current price of 80
            // besides the future 99.
            Datenbank.Fuehre(@"INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab, arvk_vk_akt) VALUES (1, 30, 1, 0, 0, current_date - 1, 80);
                INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_netto) VALUES (1, 30, 1, 0, current_date - 1, 20)");
            var original = (Artikeldaten)dienst.HoleAlleFuerFilter(P, filter).Single();
            original.Artikelpreise = new Artikelpreise { Preise = new PreisPositionImplementation().HoleArtikelpreiseFuer(P, 30, 1) };
            var vertrag = Dienste.Kanal<IArtikelService>("ArtikeldatenImplementation");
            // KopiereArtikel returns the key of the new article, and 0 is not expected.
            var kopie = vertrag.KopiereArtikel(P, original);
            Assert.NotEqual(0, kopie);
            // The copy holds only 80.00, not the 99.00 that starts in ten days.
            Assert.Equal("80.00", Datenbank.Skalar("SELECT string_agg(arvk_vk_akt::text, ',') FROM dbo.arvk WHERE arvk_key_agru = " + kopie));
            Assert.False(vertrag.LoescheArtikel(P, kopie).HatFehler());
            // After the copy is deleted, only the original is left without deldat.
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.agru WHERE agru_deldat IS NULL"));
        }
    }
}
