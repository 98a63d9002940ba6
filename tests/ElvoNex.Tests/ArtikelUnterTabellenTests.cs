/*
 * Integration tests for the article sub-table services, run against a live database through the
 * shared Datenbank helper. Each test deletes the rows of the tables it touches, seeds them with
 * raw SQL, calls one or more service implementations with the shared server parameters, and then
 * checks either the returned objects or the table contents read back with scalar queries. One test
 * writes an image file to a temporary folder, and one drives a service inside transactions that it
 * opens, aborts and commits itself. The last two tests need no database rows: they check an
 * in-memory grouping converter and the mapper factories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Groessengrid;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Artikelverwaltung;
using Implementationen;
using ViewModels.SL.Artikelverwaltung;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// xUnit runs every test class in the same named collection one after another, never in
    /// parallel, which matters because all of them delete and reseed the same shared tables.
    /// </summary>
    [Collection("Datenbank")]
    public class ArtikelUnterTabellenTests
    {
        /// <summary>
        /// Every service call in these tests uses the helper's server parameters, so the mandant 1
        /// rows seeded below are the ones the services are expected to see.
        /// </summary>
        private static ServerParameter P => Datenbank.Parameter;

        [Fact]
        public void AausLagerplatzNosUndBildnamen()
        {
            // Tables are cleared up front rather than after the test, so a failed earlier test
            // cannot leave rows that change the counts asserted here.
            Datenbank.Fuehre("DELETE FROM dbo.aaus; DELETE FROM dbo.wawi_set");
            Datenbank.Fuehre("INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_lagerplatz, aaus_bild_name) VALUES (1, 10, 1, 'A1', 'alt.jpg'), (1, 11, 2, 'A1', 'b.jpg'), (2, 10, 1, 'A1', NULL)");
            var dienst = new AausImplementation();
            Assert.False(dienst.LoescheLagerplatzFuerAlleArtikel(P, "A1").HatFehler());
            // Three rows hold 'A1' before the call. The one remaining is the mandant 2 row, so
            // clearing the storage place for all articles is expected to touch only the
            // parameters' mandant.
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.aaus WHERE aaus_lagerplatz = 'A1'"));
            Assert.False(dienst.OrdneArtikelLagerplatzZu(P, 10, 1, "B2").HatFehler());
            Assert.Equal("B2", Datenbank.Skalar("SELECT aaus_lagerplatz FROM dbo.aaus WHERE aaus_mandant = 1 AND aaus_key_agru = 10"));
            Assert.False(dienst.LoescheLagerplatzFuerArtikel(P, 10, 1).HatFehler());
            // Deleting the storage place for one article is expected to leave the column NULL
            // rather than remove the row, because the later updates on agru 10 still find it.
            Assert.Null(Datenbank.Skalar("SELECT aaus_lagerplatz FROM dbo.aaus WHERE aaus_mandant = 1 AND aaus_key_agru = 10"));
            Assert.False(dienst.SetzeNosAktivStatusFuer(P, 10, 1, true).HatFehler());
            Assert.Equal(true, Datenbank.Skalar("SELECT aaus_nos_aktiv FROM dbo.aaus WHERE aaus_mandant = 1 AND aaus_key_agru = 10"));
            Assert.False(dienst.AktualisiereBildnamen(P, 10, 1, "neu.jpg").HatFehler());
            Datenbank.Fuehre("INSERT INTO dbo.wawi_set VALUES (1, 1002, 'wawi.jpg'), (1, 1001, '')");
            // Both calls only have to succeed. The assertion after the second call checks that
            // neither replaced the image name set just before.
            Assert.False(dienst.AktualilsiereBilderFuer(P, new List<int> { 1001, 1102 }).HatFehler());
            Assert.False(dienst.AktualilsiereBilderFuer(P, new List<int> { 1102 }).HatFehler());
            Assert.Equal("neu.jpg", Datenbank.Skalar("SELECT aaus_bild_name FROM dbo.aaus WHERE aaus_mandant = 1 AND aaus_key_agru = 10"));
            var alle = dienst.HoleAlleFuerFilter(P, new List<Filterkriterium>());
            // With an empty filter list, the two mandant 1 rows come back and the mandant 2 row
            // does not.
            Assert.Equal(2, alle.Count);
            var aaus = alle.Single(x => x.aaus_key_agru == 11);
            aaus.aaus_farbe = "rot";
            // The status must be set to Geaendert, or Speichere is not expected to write the
            // changed colour.
            aaus.Status = ElementStatus.Geaendert;
            Assert.False(dienst.Speichere(P, aaus).HatFehler());
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.aaus WHERE aaus_farbe = 'rot'"));
        }

        [Fact]
        public void MindestbestellmengeUndAttributeUndFges()
        {
            Datenbank.Fuehre("DELETE FROM dbo.ambm; DELETE FROM dbo.attr; DELETE FROM dbo.fges");
            Datenbank.Fuehre("INSERT INTO dbo.ambm (ambm_mandant, ambm_key_agru, ambm_key_aaus, ambm_key_lief, ambm_mindest_menge) VALUES (1, 10, 1, 5, 12), (1, 10, 1, 6, 24), (2, 10, 1, 5, 99)");
            // Of the three rows for agru 10/aaus 1, only the mandant 1 row for supplier 5 matches,
            // giving 12. Supplier 6 (24) and mandant 2 (99) are filtered out.
            Assert.Equal(12, new AmbmImplementation().HoleMindestbestellmengeFuerArtikel(P, 10, 1, 5).ambm_mindest_menge);
            // No row has variant 2, and the result is expected to be null rather than an empty
            // object.
            Assert.Null(new AmbmImplementation().HoleMindestbestellmengeFuerArtikel(P, 10, 2, 5));
            var attr = new AttrImplementation();
            Assert.False(attr.Speichere(P, new Attr { attr_mandant = 1, attr_key_agru = 10, attr_key_aaus = 1, attr_farb_bez = "rot", Status = ElementStatus.Neu }).HatFehler());
            // Saving the same keys again with status Geaendert is expected to update the existing
            // row, leaving a single row whose name is now 'blau'.
            Assert.False(attr.Speichere(P, new Attr { attr_mandant = 1, attr_key_agru = 10, attr_key_aaus = 1, attr_farb_bez = "blau", Status = ElementStatus.Geaendert }).HatFehler());
            Assert.Equal("blau", attr.HoleAlle(P).Single().attr_farb_bez);
            Datenbank.Fuehre("INSERT INTO dbo.fges VALUES ('123456', 2)");
            // The filter helper builds an equality criterion on fges_fedas from the property
            // expression, so exactly the one seeded row is expected back.
            Assert.Equal(2, new FgesImplementation().HoleAlleFuerFilter(P, Filterkriterium.FilterkriterienFuer<Fges>(Filtertyp.Und, Operator.Gleich, f => f.fges_fedas, "123456")).Single().fges_geschlecht);
            Assert.False(new PrlaImplementation().Speichere(P, new Prla { prla_mandant = 1, prla_key_prla = 3, prla_bez = "bis 50", Status = ElementStatus.Neu }).HatFehler());
        }

        [Fact]
        public void PreiseEkUndVk()
        {
            Datenbank.Fuehre("DELETE FROM dbo.arek; DELETE FROM dbo.arvk");
            var heute = DateTime.Today;
            var ek = new ArekImplementation();
            var vk = new ArvkImplementation();
            // Two purchase prices share keys and position and differ only in their start date: ten
            // days ago (gross 40) and yesterday (gross 42).
            Assert.False(ek.SpeichereListe(P, new List<Arek>
            {
                new Arek { arek_mandant = 1, arek_key_agru = 10, arek_key_aaus = 1, arek_pos_ref = 3, arek_ab = heute.AddDays(-10), arek_brutto = 40, arek_netto = 30, Status = ElementStatus.Neu },
                new Arek { arek_mandant = 1, arek_key_agru = 10, arek_key_aaus = 1, arek_pos_ref = 3, arek_ab = heute.AddDays(-1), arek_brutto = 42, arek_netto = 32, Status = ElementStatus.Neu }
            }).HatFehler());
            // Two selling prices: one in effect since five days ago (80) and one starting five
            // days from now (90).
            Assert.False(vk.SpeichereListe(P, new List<Arvk>
            {
                new Arvk { arvk_mandant = 1, arvk_key_fili = 0, arvk_key_agru = 10, arvk_key_aaus = 1, arvk_pos_ref = 3, arvk_ab = heute.AddDays(-5), arvk_vk_soll = 80, arvk_vk_akt = 80, Status = ElementStatus.Neu },
                new Arvk { arvk_mandant = 1, arvk_key_fili = 0, arvk_key_agru = 10, arvk_key_aaus = 1, arvk_pos_ref = 3, arvk_ab = heute.AddDays(5), arvk_vk_soll = 90, arvk_vk_akt = 90, Status = ElementStatus.Neu }
            }).HatFehler());
            // The byte cast selects this overload over the list-and-date one used below.
            var preise = new PreisPositionImplementation().HoleArtikelpreiseFuer(P, 10, (byte)1);
            var preis = Assert.Single(preise);
            // Only the entry already in effect counts here: 80 is expected, not the future 90. For
            // the purchase price the newer of the two past entries wins, so gross 42 rather than
            // 40.
            Assert.Equal(80m, preis.Vk.arvk_vk_soll);
            Assert.Equal(42m, preis.Ek.arek_brutto);
            // With today's date passed, the expected result is the entry dated five days ahead
            // (90), not the one already in effect.
            var zukunft = new PreisPositionImplementation().HoleArtikelpreiseFuer(P, new List<int> { 10 }, heute);
            Assert.Equal(90m, Assert.Single(zukunft).Vk.arvk_vk_soll);
        }

        [Fact]
        public void AktuelleArtikelAktionen()
        {
            Datenbank.Fuehre("DELETE FROM dbo.pmak; DELETE FROM dbo.pmap");
            // Action 1 runs from three days ago to three days ahead and so covers today. Action 2
            // ended three days ago.
            Datenbank.Fuehre("INSERT INTO dbo.pmak (pmak_mandant, pmak_key_pmak, pmak_nummer, pmak_bez, pmak_von, pmak_bis) VALUES (1, 1, 100, 'Sommer', CURRENT_DATE - 3, CURRENT_DATE + 3), (1, 2, 101, 'Vorbei', CURRENT_DATE - 30, CURRENT_DATE - 3)");
            // Row 1 belongs to the running action, row 2 to the ended one, and row 3 to the
            // running action but carries a deletion date.
            Datenbank.Fuehre("INSERT INTO dbo.pmap (pmap_mandant, pmap_key_pmap, pmap_key_pmak, pmap_key_agru, pmap_key_aaus, pmap_key_fili, pmap_pos_ref, pmap_vk_neu, pmap_deldat) VALUES (1, 1, 1, 10, 1, 0, 3, 59.90, NULL), (1, 2, 2, 10, 1, 0, 3, 49.90, NULL), (1, 3, 1, 10, 1, 0, 4, 59.90, CURRENT_DATE)");
            // Only row 1 is expected to survive both the date check on the action and the deletion
            // check on the position.
            var aktion = Assert.Single(new ArtikelAktionenImplementation().HoleArtikelAktionenFuer(P, 10, 1));
            Assert.Equal("Sommer", aktion.pmak_bez);
            Assert.Equal(59.90m, aktion.pmap_vk_neu);
        }

        [Fact]
        public void ArtikelInfosAusEansUndEanSuche()
        {
            Datenbank.Fuehre("DELETE FROM dbo.aean; DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.grps");
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_libez, agru_gg) VALUES (1, 10, 'SH-1', 'Runner', 'D')");
            Datenbank.Fuehre("INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 10, 1, 'rot')");
            Datenbank.Fuehre("INSERT INTO dbo.grps VALUES (1, 'D', 3, '38')");
            // The EAN is stored twice: padded to 13 digits in aean_ean13 and without leading zeros
            // in aean_ean13_bereinigt.
            Datenbank.Fuehre("INSERT INTO dbo.aean (aean_mandant, aean_key_agru, aean_key_aaus, aean_pos_ref, aean_counter, aean_ean13, aean_ean13_bereinigt) VALUES (1, 10, 1, 3, 1, '0004012345678', '4012345678')");
            // The input holds the known cleaned EAN, an unknown '999' with surrounding spaces and
            // an empty entry after the last semicolon. Exactly one info is expected.
            var info = Assert.Single(new ArtikelInfoImplementation().ErmittleArtikelInfosAusEans(P, "4012345678; 999 ;"));
            Assert.Equal("SH-1", info.Artikelnummer);
            // The size '38' comes from the grps row for size group 'D' and position 3, the same
            // group and position as the article and EAN rows.
            Assert.Equal("38", info.Groesse);
            Assert.Equal(3, info.PosRef);
            var suche = new EanSuche();
            // The code is given with one leading zero, matching neither stored form exactly, and
            // is still expected to be found.
            Assert.True(suche.SetzeArtikel(P, "04012345678"));
            Assert.Equal(10, suche.KeyAgru);
            Assert.False(new EanSuche().SetzeArtikel(P, "999"));
            Assert.True(new AeanImplementation().GibtEsBarcodesFuer(P, 10, 1));
        }

        [Fact]
        public void ListenArtikelMitBildern()
        {
            // A fresh GUID-named folder keeps parallel or leftover runs from sharing image files.
            var ordner = Path.Combine(Path.GetTempPath(), "elvonex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            try
            {
                File.WriteAllBytes(Path.Combine(ordner, "a.jpg"), new byte[] { 1, 2, 3 });
                Datenbank.Fuehre("DELETE FROM dbo.opti; DELETE FROM dbo.agru; DELETE FROM dbo.aaus");
                // The folder path is written into the opti row; this is where the service is
                // expected to read image files from.
                Datenbank.Fuehre($"INSERT INTO dbo.opti VALUES (1, 5001, '', '{ordner}', NULL)");
                Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_libez, agru_key_lief) VALUES (1, 10, 'SH-1', 'Runner', 5), (1, 11, 'SH-2', 'Walker', 5), (1, 12, 'SH-3', 'Runner', 6)");
                // Article 10 has an image file on disk, article 11 names a file that does not
                // exist, and article 12 belongs to supplier 6 with no image.
                Datenbank.Fuehre("INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_lianr, aaus_bild_name, aaus_farbe) VALUES (1, 10, 1, 'B-100', 'a.jpg', 'rot'), (1, 11, 1, 'B-200', 'fehlt.jpg', 'blau'), (1, 12, 1, 'B-100', NULL, NULL)");
                var dienst = new ListenArtikelImplementation();
                // Supplier 5 and the prefix 'B-1' match only article 10. Article 12 also has
                // 'B-100' but is excluded by its supplier.
                var artikel = Assert.Single(dienst.SucheArtikelFuer(P, 5, null, "B-1"));
                Assert.Equal(new byte[] { 1, 2, 3 }, artikel.Bild);
                // Adding 'Walk' brings in article 11 through its name 'Walker' even though 'B-200'
                // does not match 'B-1', so the two criteria are expected to widen the result, not
                // narrow it.
                Assert.Equal(2, dienst.SucheArtikelFuer(P, 5, "Walk", "B-1").Count);
                var bilder = dienst.LadeBilderFuer(P, new List<int> { 10, 11 });
                Assert.Equal(2, bilder.Count);
                // A named image whose file is missing is expected to yield a null Bild rather than
                // an error.
                Assert.Null(bilder.Single(x => x.KeyAgru == 11).Bild);
                Assert.Equal("blau", dienst.LadeEingenschaftenFuer(P, new List<int> { 11 }).Single().Farbe);
            }
            finally
            {
                // The finally block removes the folder and its file even when an assertion fails.
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void EtikettengroessenHolenSpeichernPruefen()
        {
            Datenbank.Fuehre("DELETE FROM dbo.agru; DELETE FROM dbo.grps; DELETE FROM dbo.aetg; DELETE FROM dbo.etgr");
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg) VALUES (1, 10, 'SH-1', 'D')");
            Datenbank.Fuehre("INSERT INTO dbo.grps VALUES (1, 'D', 1, '38'), (1, 'D', 2, '39')");
            Datenbank.Fuehre("INSERT INTO dbo.aetg (aetg_mandant, aetg_key_agru, aetg_key_aaus, aetg_pos_ref, aetg_groesse_us) VALUES (1, 10, 1, 1, '7')");
            var dienst = new EtikettengroessenImplementation();
            // Size group 'D' has two sizes. Position 1 already has a label row, so it comes back
            // Unveraendert. Position 2 has none and comes back Neu.
            var geholt = dienst.HoleEtikettengroessen(P, 10, 1);
            Assert.True(geholt.Erfolgreich());
            Assert.Equal(2, geholt.Inhalt.Count);
            Assert.Equal(ElementStatus.Unveraendert, geholt.Inhalt[0].Status);
            Assert.Equal(ElementStatus.Neu, geholt.Inhalt[1].Status);
            var groessen = geholt.Inhalt;
            groessen[0].EtikettUs = "7"; groessen[0].LaufendeNummerUs = 1;
            groessen[1].EtikettUs = "8"; groessen[1].LaufendeNummerUs = 2;
            var eigenschaften = new List<EtikettengroessenEigenschaften>
            {
                new EtikettengroessenEigenschaften { Kategorie = "US", NeuesEtikett = true, EtikettBezeichnungNeuanlage = "Damen" }
            };
            // A new 'US' label named 'Damen' is requested for both sizes.
            var gespeichert = dienst.SpeichereEtikettengroessen(P, 10, 1, false, eigenschaften, groessen);
            // The result's text is passed as the assertion message, so a failure shows the
            // service's error output.
            Assert.True(gespeichert.Erfolgreich(), gespeichert.ToString());
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.aetg"));
            // One etgr row is expected per size, so two in total for the new label.
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.etgr WHERE etgr_bez = 'Damen' AND etgr_kategorie = 'US'"));
            Assert.True(dienst.PruefeObEtgrEintragExistiert(P, "US", "Damen"));
            Assert.False(dienst.PruefeObEtgrEintragExistiert(P, "UK", "Damen"));
            var nochmal = dienst.SpeichereEtikettengroessen(P, 10, 1, false, eigenschaften, groessen);
            // Repeating the identical save is expected to fail once the label rows exist.
            Assert.True(nochmal.Fehlerhaft());
        }

        [Fact]
        public void ArtikelSortimentInBestehenderTransaktion()
        {
            Datenbank.Fuehre("DELETE FROM dbo.afsk; DELETE FROM dbo.afsg");
            var sortiment = new ArtikelSortiment
            {
                Kopf = new Afsk { afsk_key_agru = 10, afsk_key_aaus = 1, afsk_sortiment = 1, afsk_bez = "S1", Status = ElementStatus.Neu },
                Positionen = new ObservableCollection<Afsg>
                {
                    new Afsg { afsg_key_agru = 10, afsg_key_aaus = 1, afsg_pos_ref = 3, afsg_menge = 2, Status = ElementStatus.Neu },
                    new Afsg { afsg_key_agru = 10, afsg_key_aaus = 1, afsg_pos_ref = 4, afsg_menge = 1, Status = ElementStatus.Neu }
                }
            };
            // Each transaction gets its own data access object, and the service is bound to it
            // through InitialisiereImplementation before the save.
            var db = DatenzugriffFabrik.ErzeugeDbZugriff();
            db.TransaktionStartet();
            var dienst = new ArtikelSortimentImplementation();
            dienst.InitialisiereImplementation(db);
            Assert.False(dienst.SpeichereArtikelSortimentInBestehenderTransaktion(P, sortiment).HatFehler());
            // Aborting must undo the positions written inside the transaction, which the count of
            // 0 confirms.
            db.TransaktionAbbrechen();
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.afsg"));
            db = DatenzugriffFabrik.ErzeugeDbZugriff();
            db.TransaktionStartet();
            dienst = new ArtikelSortimentImplementation();
            dienst.InitialisiereImplementation(db);
            Assert.False(dienst.SpeichereArtikelSortimentInBestehenderTransaktion(P, sortiment).HatFehler());
            db.TransaktionBeendet();
            // After commit, the two positions sum to 2 + 1 = 3, and the header is stored once.
            Assert.Equal(3L, Datenbank.Skalar("SELECT SUM(afsg_menge) FROM dbo.afsg"));
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.afsk"));
            // An empty list is expected to be reported as an error rather than treated as nothing
            // to save.
            Assert.True(new AfsgImplementation().SpeichereListe(P, new List<Afsg>()).HatFehler());
        }

        [Fact]
        public void AuftragsBuchungenAusBpag()
        {
            var positionen = new List<Bpag>
            {
                new Bpag { bpag_bestnr = 7, bpag_key_agru = 10, bpag_key_aaus = 1, bpag_lfd_nr = 1, bpag_key_fili = 2, bpag_pos_ref = 3, bpag_ek_brutto = 40, bpag_ek = 30, bpag_ek_kosten = 1, bpag_key_akez = 9 },
                new Bpag { bpag_bestnr = 7, bpag_key_agru = 10, bpag_key_aaus = 1, bpag_lfd_nr = 1, bpag_key_fili = 2, bpag_pos_ref = 4, bpag_ek_brutto = 40, bpag_ek = 30 },
                new Bpag { bpag_bestnr = 7, bpag_key_agru = 11, bpag_key_aaus = 1, bpag_lfd_nr = 2, bpag_key_fili = 2, bpag_pos_ref = 3 }
            };
            // Three order rows: the first two share article 10, variant 1 and running number 1 and
            // differ in size position. The third is article 11 with running number 2.
            var buchungen = new AuftragsBuchungDispoEkKonditionenWandler().Wandle(P, positionen);
            Assert.Equal(2, buchungen.Count);
            // The two rows for article 10 are expected to form one booking with two positions, and
            // the third row a booking of its own.
            Assert.Equal(2, buchungen[0].Positionen.Count);
            Assert.Equal(9, buchungen[0].Positionen[0].KeyAkez);
            // The second position never set bpag_key_akez, so its KeyAkez is expected to be the
            // default 0, while the first carries 9.
            Assert.Equal(0, buchungen[0].Positionen[1].KeyAkez);
        }

        [Fact]
        public void MapperFabrik()
        {
            // The factories are expected to return the concrete mapper class for each requested
            // interface. Buchungen mappers come from their own factory.
            Assert.IsType<AausMapper>(DatenMapperFabrik.Erzeuge<IAausMapper>());
            Assert.IsType<RvwKassenbonPositionMapper>(DatenMapperFabrik.Erzeuge<IRvwKassenbonPositionMapper>());
            Assert.IsType<ArekMapper>(ElvoNex.Implementationen.Buchungen.DatenMapperFabrikImplementationenBuchungen.Erzeuge<IArekMapper>());
        }
    }
}
