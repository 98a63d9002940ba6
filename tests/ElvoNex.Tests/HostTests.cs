/*
 * Checks end to end that the server host offers its services over WCF. Each test seeds rows with
 * Datenbank.Fuehre or with seed methods of other test classes. It opens a BasicHttpBinding channel
 * to Dienste.Port, either by hand or through Dienste.Kanal with the endpoint name. It then calls
 * the service and compares the result, or rows read back with Datenbank.Skalar. Several expected
 * values come from seed helpers such as RkTests.LegeWareneingangAn or LbestTests.Daten, so
 * changing those helpers changes the expectations here. One test calls Program.Main directly to
 * check the exit code.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Server;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class HostTests
    {
        [Fact]
        public void RechnungskontrolleUeberWcf()
        {
            // Seeds the goods receipt and invoice data of the invoice-check tests; the lookup
            // below expects an invoice with document number R1 among them.
            RkTests.LegeWareneingangAn();
            var rechnungskopf = Dienste.Kanal<IInvRechnungskopfService>("InvRechnungskopfImplementation");
            // The headers found for document number R1 are passed straight back to
            // SetzeAufErledigt in the same call.
            Assert.False(rechnungskopf.SetzeAufErledigt(Datenbank.Parameter, rechnungskopf.HoleAlleFuerFilterSuchParameter(Datenbank.Parameter, new InvFilterParameter { Belegnummer = "R1" })).HatFehler());
            Assert.Equal(true, Datenbank.Skalar("SELECT ivok_erledigt FROM dbo.ivok"));
        }

        [Fact]
        public void DieRetourenuebersichtKommtAlsJsonUeberWcf()
        {
            // The RvwUebersichtTests constructor runs only for the rows it seeds; the instance is
            // not used.
            new RvwUebersichtTests();
            // Only the text row keyed '160' is expected back from HoleRetourenBelegtexte; the
            // '999' row checks that other keys are left out.
            Datenbank.Fuehre("DELETE FROM dbo.batb; INSERT INTO dbo.batb VALUES (1, 1, '160', 'Kopf'), (1, 2, '999', 'Anderer')");
            var dienst = Dienste.Kanal<IRetourenUebersichtService>("RetourenUebersichtImplementation");

            // The service returns the JSON array as a string, which is parsed here with Json.NET.
            var json = Newtonsoft.Json.Linq.JArray.Parse(dienst.HoleAlleAlsJsonFuerFilter(Datenbank.Parameter, new RvwUebersichtFilterParameter()));

            // Records 3 and 1 are expected in that order.
            Assert.Equal(new[] { 3, 1 }, json.Select(x => (int)x["rvwp_key_rvwp"]));
            Assert.Equal("12346", (string)json[0]["rvwp_retourennummer"]);
            Assert.Equal("Kopf", dienst.HoleRetourenBelegtexte(Datenbank.Parameter).Single().batb_text);
            // Setting customer status 4 on records 1 and 3 returns the status that was applied.
            Assert.Equal((short)4, dienst.SetzeKundenStatus(Datenbank.Parameter, new RvwpKundenStatus { RvwpKeys = new List<int> { 1, 3 }, Status = 4 }).Status);
            // Both rows now hold 4, so the sum is 4 + 4 = 8. Convert.ToInt64 accepts whatever
            // numeric type SUM comes back as.
            Assert.Equal(8L, System.Convert.ToInt64(Datenbank.Skalar("SELECT SUM(rvwp_status_kunde) FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp IN (1, 3)")));
        }

        [Fact]
        public void DerHostBietetJedenDienstUeberWcfAn()
        {
            // The channels in this test are built by hand from Dienste.Port and the implementation
            // name; the later calls use Dienste.Kanal for the same purpose.
            var port = Dienste.Port;
                        var binding = new BasicHttpBinding();
            var test = new ChannelFactory<ITestImplementation>(binding, "http://127.0.0.1:" + port + "/TestImplementation").CreateChannel();
            // Addiere(2, 3) = 5 shows that the host answers at all before the database-backed
            // services are tried.
            Assert.Equal(5, test.Addiere(2, 3));

            Datenbank.Fuehre("DELETE FROM dbo.impr");
            Datenbank.Fuehre("INSERT INTO dbo.impr (impr_key_impr, impr_type, impr_status, impr_datum, impr_bearbeitet) VALUES (1, 3, 'F', '2026-01-02', 0)");
            var imexpr = new ChannelFactory<IImexprService>(binding, "http://127.0.0.1:" + port + "/ImexprImplementation").CreateChannel();
            // The oldest date is the one seeded row's date, and HoleAnzahl gives a single group
            // with count 1.
            Assert.Equal(new System.DateTime(2026, 1, 2), imexpr.HoleAeltesteDatum(Datenbank.Parameter));
            Assert.Equal(1, imexpr.HoleAnzahl(Datenbank.Parameter).Single().imexpr_anzahl);

            Datenbank.Fuehre("DELETE FROM dbo.arau; INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200)");
            var artikelnummer = new ChannelFactory<IArtikelnummerVerwalterService>(binding, "http://127.0.0.1:" + port + "/ArtikelnummerVerwalterImplementation").CreateChannel();
            var artikel = new Artikel { Status = ElementStatus.Neu, Grunddaten = new Agru(), Ausfuehrung = new Aaus() };
            // For a new article with empty base and variant data, '-01' is expected, given the
            // three arau rows seeded above.
            Assert.Equal("-01", artikelnummer.ErmittleArtikelnummerAus(Datenbank.Parameter, artikel, true));

            Datenbank.Fuehre("DELETE FROM dbo.shag; INSERT INTO dbo.shag VALUES (0, 9, 'Sneaker aus Leder')");
            var shopDaten = new ChannelFactory<IShopDatenService>(binding, "http://127.0.0.1:" + port + "/ShopDatenImplementation").CreateChannel();
            // The shag row has mandant 0 and is still found by article key 9.
            Assert.Equal("Sneaker aus Leder", shopDaten.HoleShopDatenFuer(Datenbank.Parameter, 9).Artikel.shag_memo);

            Datenbank.Fuehre("DELETE FROM dbo.ambm; INSERT INTO dbo.ambm (ambm_mandant, ambm_key_agru, ambm_key_aaus, ambm_key_lief, ambm_mindest_menge) VALUES (1, 10, 1, 5, 12)");
            var ambm = new ChannelFactory<IAmbmService>(binding, "http://127.0.0.1:" + port + "/AmbmImplementation").CreateChannel();
            // The minimum order quantity is looked up by article 10, aaus 1 and supplier 5.
            Assert.Equal(12, ambm.HoleMindestbestellmengeFuerArtikel(Datenbank.Parameter, 10, 1, 5).ambm_mindest_menge);

            // kz: Kennzahlen eines Artikels ueber WCF (nur Retourenmenge: ohne aein-Zeilen bleibt der Rest leer)
            Datenbank.Fuehre("DELETE FROM dbo.rvwp; DELETE FROM dbo.aein; INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_menge) VALUES (1, 1, 100, 1, 2); INSERT INTO dbo.aein (aein_kontext, aein_key_aein, aein_istsichtbar) VALUES ('Kennzahlen', 'RETOURENMENGE', true)");
            var kennzahlen = new ChannelFactory<ElvoNex.Implementationen.Artikelverwaltung.IArtikelKennzahlenErmittler>(binding, "http://127.0.0.1:" + port + "/ArtikelKennzahlenErmittler").CreateChannel();
            // The same return quantity of 2 is expected from the article figures service and from
            // the return service.
            Assert.Equal(2m, kennzahlen.ErmittleFuer(Datenbank.Parameter, 100, 1).Kennzahlen_Retourenmenge);
            var rvwp = new ChannelFactory<IRvwpService>(binding, "http://127.0.0.1:" + port + "/RvwpImplementation").CreateChannel();
            Assert.Equal(2m, rvwp.HoleKennzahlenWerte(Datenbank.Parameter, 100, 1).Retourenmenge);

            // Seeds one promotion header with key and number 5, and one benu row whose name
            // HoleEditor is expected to return.
            Datenbank.Fuehre("DELETE FROM dbo.pmak; INSERT INTO dbo.pmak (pmak_mandant, pmak_key_pmak, pmak_nummer, pmak_von) VALUES (1, 5, 5, '2026-01-01'); DELETE FROM dbo.benu; INSERT INTO dbo.benu VALUES (7, 'jdoe')");
            var pmaAktion = new ChannelFactory<IPmaAktionService>(binding, "http://127.0.0.1:" + port + "/PmaAktionImplementation").CreateChannel();
            Assert.Equal(5, pmaAktion.HoleAlleKopfdaten(Datenbank.Parameter).Single().pmak_key_pmak);
            var pmaReport = new ChannelFactory<IPmaReportService>(binding, "http://127.0.0.1:" + port + "/PmaReportImplementation").CreateChannel();
            Assert.Equal("jdoe", pmaReport.HoleEditor(Datenbank.Parameter));

            Datenbank.Fuehre("DELETE FROM dbo.brie; INSERT INTO dbo.brie (brie_key_brie, brie_key_brik, brie_key_agru, brie_importstatus) VALUES (1, 9, -1, 3)");
            var brie = new ChannelFactory<IBrieService>(binding, "http://127.0.0.1:" + port + "/BrieImplementation").CreateChannel();
            // The brie row with article key -1 and status 3 under header 9 is counted as one still
            // to process.
            Assert.Equal(1, brie.ErmittleAnzahlNochZuVerarbeitendeArtikel(Datenbank.Parameter, 9));
            // The header row is inserted after the count above; HoleLetzteAuswertungsdaten is
            // expected to return its file name.
            Datenbank.Fuehre("DELETE FROM dbo.brik; INSERT INTO dbo.brik (brik_key_brik, brik_mandant, brik_dateiname, brik_importstatus) VALUES (9, 1, 'bridge.csv', 2)");
            Assert.Equal("bridge.csv", Dienste.Kanal<IAutoBridgeService>("AutoBridgeImplementation").HoleLetzteAuswertungsdaten(Datenbank.Parameter).Inhalt.Dateiname);

            // offene Dispos eines Lieferanten ueber WCF
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.fili;
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_kurz) VALUES (1, 10, 'F10');
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr) VALUES (1, 500, 5, 'A500');
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 500, 1, 100, 1);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge) VALUES (1, 500, 1, 10, 3, 100, 1, 2)");
            // Order 500 of supplier 5 has one position in branch 10, and its order number A500 is
            // expected in the open list.
            var offeneDispos = Dienste.Kanal<IOffeneDisposService>("OffeneDisposImplementation");
            Assert.Equal("A500", offeneDispos.HoleOffeneDisposVonLieferant(Datenbank.Parameter, 5).Single().bkop_Auftragsnr);
            Datenbank.Fuehre("DELETE FROM dbo.mpak; INSERT INTO dbo.mpak (mpak_mandant, mpak_key_mpak, mpak_nummer, mpak_von) VALUES (1, 4, 4, '2026-01-01'); DELETE FROM dbo.makro");
            // The header is found by key 4 and reports number 4.
            Assert.Equal(4, Dienste.Kanal<IMarktplatzPreiseAktionService>("MpaAktionImplementation").HoleKopfFuer(Datenbank.Parameter, 4).mpak_nummer);
            // With makro emptied above, LadeListe for MarktplatzEk is still expected to return one
            // row, whose Bis is 100.
            Assert.Equal(100m, Dienste.Kanal<IMpaReduzierungsMatrixImplementation>("MpaReduzierungsMatrixImplementation").LadeListe(Datenbank.Parameter, ReduzierungsMatrixTyp.MarktplatzEk).Single().Bis);

            // Kassenbonposition einer Kundenretoure ueber WCF
            Datenbank.Fuehre("DELETE FROM dbo.kabp; INSERT INTO dbo.kabp (kabp_key_fili, kabp_kasse, kabp_key_kast, kabp_bonnr, kabp_bonpos, kabp_menge) VALUES (10, 2, 3, 44, 1, 4)");
            // The receipt position is identified by branch, till, till start, receipt number and
            // position, and its quantity 4 comes back.
            Assert.Equal(4m, Dienste.Kanal<ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Basis.IRvwKassenbonPositionService>("RvwKassenbonPositionImplementation")
                .HoleFuer(Datenbank.Parameter, new ElvoNex.GlobaleDefinitionen.Kundenbestellung.Backend.RvwAusgewaehlteKassenbonPosition { KeyFili = 10, Kasse = 2, Kassenstart = 3, Bon = 44, Bonposition = 1 }).kabp_menge);
            // eine Retoure ueber WCF holen
            Datenbank.Fuehre("DELETE FROM dbo.rvwp; INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_menge) VALUES (1, 7, 100, 1, 2)");
            // Return 7 is read by its key, with quantity 2.
            Assert.Equal(2m, Dienste.Kanal<IRetourePositionService>("RetourePositionImplementation").HoleRetoureFuer(Datenbank.Parameter, 7).rvwp_menge);
            // The stock return with default values is expected to have return type 1.
            Assert.Equal(1, Dienste.Kanal<IRetoureServiceMitStandardwerten>("RetoureImplementationMitStandardwerten").HoleLagerRetoureMitStandardwerten(Datenbank.Parameter).rvwp_retourenart);
        }

        [Fact]
        public void ArtikelLesenUndSpeichernUeberWcf()
        {
            // Article 20 of mandant 1 is the only live article: 21 gets a deletion date, and the
            // second row with key 20 belongs to mandant 2. The promotion runs from one day ago to
            // one day ahead, so it is active now.
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.ambm; DELETE FROM dbo.pmak; DELETE FROM dbo.pmap;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_key_lief) VALUES (1, 20, 'A20', 5), (1, 21, 'A21', 5), (2, 20, 'M2', 5);
                UPDATE dbo.agru SET agru_deldat = now() WHERE agru_key_agru = 21;
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_lagerplatz) VALUES (1, 20, 1, 'R1'), (1, 21, 1, 'R2'), (2, 20, 1, 'R3');
                INSERT INTO dbo.ambm (ambm_mandant, ambm_key_agru, ambm_key_aaus, ambm_key_lief, ambm_mindest_menge) VALUES (1, 20, 1, 5, 6);
                INSERT INTO dbo.pmak (pmak_mandant, pmak_key_pmak, pmak_nummer, pmak_von, pmak_bis) VALUES (1, 1, 1, now() - interval '1 day', now() + interval '1 day');
                INSERT INTO dbo.pmap (pmap_mandant, pmap_key_pmap, pmap_key_pmak, pmap_key_agru, pmap_key_aaus, pmap_key_fili, pmap_pos_ref) VALUES (1, 1, 1, 20, 1, 1, 1)");
            var dienst = Dienste.Kanal<IArtikelService>("ArtikelImplementation");
            // An empty filter list is used, and Single() would fail if the mandant 2 row or the
            // deleted article came back too.
            var artikel = dienst.HoleAlleFuerFilter(Datenbank.Parameter, new List<Filterkriterium>()).Single();
            Assert.Equal("A20", artikel.Grunddaten.agru_anr);
            Assert.Equal("R1", artikel.Ausfuehrung.aaus_lagerplatz);
            // The minimum quantity 6 comes from the ambm row for article 20, aaus 1 and supplier
            // 5.
            Assert.Equal(6, artikel.ArtikelMindestBestellMenge.ambm_mindest_menge);
            // attr was emptied above, yet attr_oss is expected to be true without any attr row.
            Assert.True(artikel.Attribute.attr_oss);
            Assert.True(artikel.ArtikelIstInAktion);

            artikel.Grunddaten.agru_anr = "A20-neu";
            // Each part carries its own Status; both are set to Geaendert, and both tables are
            // then checked below.
            artikel.Grunddaten.Status = ElementStatus.Geaendert;
            artikel.Ausfuehrung.aaus_lagerplatz = "R9";
            artikel.Ausfuehrung.Status = ElementStatus.Geaendert;
            dienst.SpeichereArtikel(Datenbank.Parameter, artikel);
            // The joined query checks both changed fields of article 20 in one string.
            Assert.Equal("A20-neu R9", Datenbank.Skalar("SELECT agru_anr || ' ' || aaus_lagerplatz FROM dbo.agru JOIN dbo.aaus ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru WHERE agru_mandant = 1 AND agru_key_agru = 20"));
            // The mandant 2 row with the same article key keeps its number, so the save stays
            // within the caller's mandant.
            Assert.Equal("M2", Datenbank.Skalar("SELECT agru_anr FROM dbo.agru WHERE agru_mandant = 2"));

            // A freshly created article is expected with attr_oss true and its base data in status
            // Neu.
            var neu = Dienste.Kanal<IArtikeldatenStandardwerteService>("ArtikeldatenStandardwerteImplementation").ErzeugeArtikel(Datenbank.Parameter);
            Assert.True(neu.Attribute.attr_oss);
            Assert.Equal(ElementStatus.Neu, neu.Grunddaten.Status);
        }

        [Fact]
        public void FwgrUeberWcf()
        {
            // The product group is found by the six-digit number stored in fwgr.
            Datenbank.Fuehre("DELETE FROM dbo.fwgr; INSERT INTO dbo.fwgr VALUES (1, '123456', 'WG1')");
            Assert.Equal("WG1", Dienste.Kanal<IFwgrService>("FwgrImplementation").ErmittleWarengruppeFuer(Datenbank.Parameter, "123456"));

            // NOS-Stand eines Artikels ueber WCF
            Datenbank.Fuehre(@"DELETE FROM dbo.nose; DELETE FROM dbo.nosl; DELETE FROM dbo.lief; DELETE FROM dbo.aaus;
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'LiefA');
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_nos_aktiv) VALUES (1, 100, 1, true);
                INSERT INTO dbo.nose (nose_mandant, nose_key_lief, nose_aktiv, nose_start_datum) VALUES (1, 5, true, CURRENT_DATE);
                INSERT INTO dbo.nosl (nosl_mandant, nosl_key_agru, nosl_key_aaus, nosl_key_lief) VALUES (1, 100, 1, 5)");
            // aaus 1 of article 100 is NOS-active, and supplier 5 has an active NOS setup starting
            // today, so both flags and the supplier's short name are expected.
            var nosInfo = Dienste.Kanal<INosArtikelVerwaltungService>("NosArtikelVerwaltungImplementation").LiefereNosStatusFuer(Datenbank.Parameter, 100, 1, 5);
            Assert.True(nosInfo.NosAktiv && nosInfo.IstDerLieferantNosAktiv);
            Assert.Equal("LiefA", nosInfo.Lieferant);

            // NOSM-Bestellvorschlaege ueber WCF
            NosmTests.Grunddaten();
            // Uses the NosmTests seed; a suggested quantity of 6 is expected inside the JSON list.
            var nosm = Dienste.Kanal<INosmArtikelService>("NosmArtikelImplementation").LadeBestellvorgaenge(Datenbank.Parameter,
                new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM.NosmFilterParameter { KeyLief = 5 });
            Assert.Contains("\"VorschlagMenge\":6", nosm.Inhalt.JsonListenElemente);

            // Lieferanten-Auftragsnummern einer Bestellung ueber WCF loeschen
            Datenbank.Fuehre(@"DELETE FROM dbo.bpla; INSERT INTO dbo.bpla (bpla_mandant, bpla_bestnr, bpla_lfd_nr, bpla_key_agru, bpla_key_aaus, bpla_key_fili, bpla_pos_ref, bpla_auftragsnr_lieferant)
                VALUES (1, 500, 1, 100, 1, 10, 3, 'L1'), (1, 501, 1, 100, 1, 10, 3, 'L2')");
            var bpla = Dienste.Kanal<IBplaService>("BplaImplementation");
            // Deleting for order 500 leaves only the row of order 501.
            Assert.False(bpla.LoescheFuer(Datenbank.Parameter, 500).HatFehler());
            Assert.Equal("L2", bpla.HoleAlle(Datenbank.Parameter).Single().bpla_auftragsnr_lieferant);

            // Retourenbelege ueber WCF erstellen und festlegen, Lieferantenkopf nach Anschriftart
            RetourenBelegTests.Daten(false);
            // Uses RetourenBelegTests.Daten(false) for returns 1 and 2; with the collective print
            // type they end up in one document holding two articles.
            var belegService = Dienste.Kanal<IRetourenBelegService>("RetourenBelegImplementation");
            var belegParameter = new ElvoNex.GlobaleDefinitionen.RetourenBelegparameter { Retouren = new[] { 1, 2 }, Reportsart = RetourenReportsart.Festlegen, Druckart = RetourenDruckart.Sammeldruck };
            var belege = belegService.HoleAlleFuerParameter(Datenbank.Parameter, belegParameter);
            Assert.Equal(2, belege.Single().Artikel.Count);
            // Writing the reports back is expected to store return number '1' in rvwb.
            belegService.AktualisiereReports(Datenbank.Parameter, belegParameter, belege);
            Assert.Equal("1", Datenbank.Skalar("SELECT rvwb_retourennummer FROM dbo.rvwb"));
            // Address type 2 of supplier 5 is expected to resolve to the returns warehouse address
            // seeded by the helper.
            Assert.Equal("Lieferant Retourenlager", Dienste.Kanal<IRetourenBelegkopfService>("RetourenBelegkopfImplementation").HoleLieferantenNachAnschriftart(Datenbank.Parameter, 5, 2).Adre.adre_name1);
            // Bestellbrief-Daten ueber WCF
            BestellwesenTests.Bestellbrief();
            // Order 600 from BestellwesenTests, grouped per branch, is expected to give two
            // letters: the first with branch customer number K-10 and the second with none.
            var brief = Dienste.Kanal<IBestellBriefService>("BestellBriefImplementation").HoleAlleFuerParameter(Datenbank.Parameter,
                new BestellParameter { BestellNr = new System.Collections.Generic.List<int> { 600 }, Gruppierung = BestellBriefGruppierung.FilialweiseGetrennt });
            Assert.Equal(new[] { "K-10", "" }, brief.Select(x => x.FilialKundenNr));
            // The first letter's only article has two assortments.
            Assert.Equal(2, brief[0].Artikel.Single().Sortimente.Count);
            // offene Dispos ohne Kundenzuordnung und Orders ueber WCF
            DispoKundenzuordnungTests.OffeneDispo();
            // For article 100, aaus 1, one open order without customer assignment with quantity 4
            // is expected from the DispoKundenzuordnungTests seed.
            Assert.Equal(4, Dienste.Kanal<IKundeEinerDispoZuordnenPositionService>("KundeEinerDispoZuordnenImplementation").LadeOffeneDisposOhneKundenzuordnung(Datenbank.Parameter, 100, 1).Single().Menge);
            Datenbank.Fuehre("DELETE FROM dbo.order");
            var order = Dienste.Kanal<IOrderService>("OrderImplemantation");
            // A new order with key 9 is saved and then found again through an empty filter.
            Assert.False(order.Speichere(Datenbank.Parameter, new Order { Status = ElementStatus.Neu, order_mandant = 1, order_key_order = 9 }).HatFehler());
            Assert.Equal(9, order.HoleAlleFuerParameter(Datenbank.Parameter, new OrderFilterParameter()).Single().order_key_order);

            AuswahlTests.Auswahlen();
            // The selection seeded by AuswahlTests is expected as one entry with two positions.
            Assert.Equal(2, Dienste.Kanal<IAuswahlService>("AuswahlImplementation").HoleAlleZurBearbeitungFuerFilter(Datenbank.Parameter, new List<Filterkriterium>()).Single().Positionen.Count);
        }

        [Fact]
        public void AnbLieferterminUndWareneingangUeberWcf()
        {
            // Seeds one order position 500/1 and one receipt position 900. vlog is emptied, so the
            // protocol check sees only this test's row.
            Datenbank.Fuehre(@"DELETE FROM dbo.bpar; DELETE FROM dbo.wpag; DELETE FROM dbo.vlog;
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 500, 1, 100, 1);
                INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_key_vert) VALUES (1, 900, 70, 1, 1)");
            // Sets the delivery date of position 500/1; the value is then read back from
            // bpar_liefzeit.
            Assert.False(Dienste.Kanal<IAnbLieferterminService>("AnbLieferterminImplementation").AktualisiereLiefertermin(Datenbank.Parameter,
                new[] { new AnbAusgewaehltePosition { BestellNr = 500, LaufendeNr = 1 } }, new System.DateTime(2027, 3, 1)).HatFehler());
            Assert.Equal(new System.DateTime(2027, 3, 1), Datenbank.Skalar("SELECT bpar_liefzeit FROM dbo.bpar"));
            Assert.False(Dienste.Kanal<IWpagService>("WpagImplementation").AktualisiereVerteilschluessel(Datenbank.Parameter, new[] { 900 }, 4).HatFehler());
            // The protocol call runs after the key was set to 4 and records 4 as the old key and 5
            // as the new one, giving '4>5'. The order of the two calls decides the expected old
            // value.
            Assert.False(Dienste.Kanal<IVlogService>("VlogImplementation").ProtokolliereFuerWareneingang(Datenbank.Parameter, new[] { 900 }, 5).HatFehler());
            Assert.Equal("4>5", Datenbank.Skalar("SELECT vlog_key_vert_alt || '>' || vlog_key_vert_neu FROM dbo.vlog"));
            // rk: Verteilschluessel der Wareneingangspositionen und die zugeordneten Wareneingaenge einer Rechnung ueber WCF
            RkTests.LegeWareneingangAn();
            // The RkTests seed adds receipt position 30, whose distribution key is set to 9.
            Assert.False(Dienste.Kanal<IWpagService>("WpagImplementation").AktualisiereVerteilschluessel(Datenbank.Parameter, new[] { 30 }, 9).HatFehler());
            Assert.Equal(9, Datenbank.Skalar("SELECT wpag_key_vert FROM dbo.wpag WHERE wpag_key_wpag = 30"));
            // Links every wezi row to invoice 7, header 1, position 1, so the lookup below finds
            // the receipt.
            Datenbank.Fuehre("UPDATE dbo.wezi SET wezi_key_ivod = 7, wezi_key_ivok = 1, wezi_key_ivop = 1");
            // Receipt position 20 is expected among the receipts assigned to invoice 7/1 for order
            // 500.
            Assert.Equal(20, Dienste.Kanal<IInvZuordnungService>("InvZuordnungImplementation").HoleZugeordneteWareneingaenge(Datenbank.Parameter, 7, 1, 500).Single().KeyWpar);
            // kasse: Kassenbons (alle des Mandanten / nach Bonnummern) und Reduzierungen ueber WCF
            Datenbank.Fuehre(@"DELETE FROM dbo.kabt; DELETE FROM dbo.kare; INSERT INTO dbo.kabt (kabt_mandant, kabt_key_fili, kabt_kasse, kabt_key_kast, kabt_bonnr)
                VALUES (1, 10, 1, 3, 71), (1, 10, 1, 3, 72), (2, 10, 1, 3, 73)");
            var kabt = Dienste.Kanal<IKabtService>("KabtImplementation");
            // Row 73 belongs to mandant 2, so only receipts 71 and 72 are listed, in that order.
            Assert.Equal(new[] { 71, 72 }, kabt.HoleBonnsFuer(Datenbank.Parameter, new KassenbonUebersichtFilterParameter()).Select(x => x.kabt_bonnr));
            // Asking for 72 and 73 by number still leaves out 73, which belongs to the other
            // mandant.
            Assert.Equal(72, kabt.HoleBonnsFuer(Datenbank.Parameter, new List<string> { "72", "73" }).Single().kabt_bonnr);
            var kare = Dienste.Kanal<IKareService>("KareImplementation");
            var filter = new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "kare_bonnr", 71) };
            // Both saves use the same filter on receipt 71. The second is expected to update the
            // first row rather than add one, leaving -7.
            kare.SpeichereOderAktualisiere(Datenbank.Parameter, new Kare { kare_key_fili = 10, kare_kasse = 1, kare_key_kast = 3, kare_bonnr = 71, kare_bonpos = 1, kare_aktion_betrag = -5m }, filter);
            kare.SpeichereOderAktualisiere(Datenbank.Parameter, new Kare { kare_key_fili = 10, kare_kasse = 1, kare_key_kast = 3, kare_bonnr = 71, kare_bonpos = 1, kare_aktion_betrag = -7m }, filter);
            Assert.Equal(-7m, kare.HoleAlleFuerFilter(Datenbank.Parameter, filter).Single().kare_aktion_betrag);
            // KasseTests.Importsaetze seeds two import records.
            KasseTests.Importsaetze();
            var imda = Dienste.Kanal<IImdaService>("ImdaImplementation");
            Assert.Equal(2, imda.HoleAnzahl(Datenbank.Parameter));
            Assert.Equal(2, Dienste.Kanal<IInbPositionService>("InbPositionImplementation").HoleAnzahl(Datenbank.Parameter));
            // Filtering on import type 2 is expected to return record number 2 only.
            Assert.Equal(new[] { 2 }, imda.HoleAlleFuerNachbearbeitung(Datenbank.Parameter,
                new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "imda_importtyp", 2) }).Select(x => x.imda_satznr));
            // weerf: Artikeldaten der Wareneingangserfassung ueber WCF
            WeErfassungTests.Grunddaten();
            // For the arguments 10, 310 and 1, the first stock entry is expected as size 40,
            // quantity 1, dispo 3.
            Assert.Equal("40:1:3", Dienste.Kanal<global::GlobaleDefinitionen.Interfaces.Wareneingang.IWeErfassungService>("WeErfassungImplementation")
                .HoleArtikeldaten(Datenbank.Parameter, 10, 310, 1).Bestaende.Select(x => x.Groesse + ":" + x.Menge + ":" + x.Dispo).First());
        }

        [Fact]
        public void TaskMitUnbekanntemNamenEndetMitFehler()
        {
            // Program.Main is expected to return exit code 1 both for an unknown task name and for
            // '0'.
            Assert.Equal(1, Program.Main(new[] { "--task", "KEIN_TASK" }));
            Assert.Equal(1, Program.Main(new[] { "--task", "0" }));
        }

        [Fact]
        public void DieBestellpositionenKommenUeberWcf()
        {
            // The row for option 5010 is deleted, so no stored value for it affects the lookup.
            Datenbank.Fuehre("DELETE FROM dbo.bkop; DELETE FROM dbo.bpag; DELETE FROM dbo.agru; DELETE FROM dbo.lief; DELETE FROM dbo.opti WHERE opti_option = 5010");
            Datenbank.Fuehre("INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'Lloyd')");
            Datenbank.Fuehre("INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr) VALUES (1, 10, 5, 'A-10')");
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr) VALUES (1, 500, 'X100')");
            // Position 1 ordered 3 and received 1, so 2 are open; position 2 ordered 2 and
            // received 2, so nothing is open.
            Datenbank.Fuehre("INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref, bpag_menge, bpag_eing_menge)"
                + " VALUES (1, 10, 1, 500, 1, 1, 1, 3, 1), (1, 10, 2, 500, 2, 1, 1, 2, 2)");
            var details = Dienste.Kanal<ILieferantenBestellungDetailsService>("LieferantenBestellungDetailsImplementation");
            // With the flag false and the article number pattern 'X1%', one position is expected:
            // the one with quantity 3 and 2 open.
            var offen = details.LadeBestellungDetailsFuerFilter(Datenbank.Parameter, new List<int> { 10 }, false, "%", "X1%", "%").Single();
            Assert.Equal("Lloyd", offen.Lieferant);
            Assert.Equal(3, offen.Menge);
            Assert.Equal(2m, offen.MengeOffen);
            // With the flag true, both positions are returned.
            Assert.Equal(2, details.LadeBestellungDetailsFuerFilter(Datenbank.Parameter, new List<int> { 10 }, true, "%", "%", "%").Count);
        }

        [Fact]
        public void DieMasArtikeluebersichtKommtAlsJsonUeberWcf()
        {
            // gewaehlte Merkmale (aein), Artikel der Saison, aktive Marktplaetze; die Bild-Option wird fuer den Benutzer gespeichert.
            Datenbank.Fuehre(@"DELETE FROM dbo.attr; DELETE FROM dbo.aaus; DELETE FROM dbo.agru; DELETE FROM dbo.aein; DELETE FROM dbo.mapl; DELETE FROM dbo.ampl; DELETE FROM dbo.opti;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_warengrp, agru_key_saison) VALUES (1, 30, 'A30', 'WG1', 3), (1, 31, 'A31', 'WG2', 4);
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe, aaus_bild_name) VALUES (1, 30, 1, 'rot', 'a.jpg'), (1, 30, 2, 'gelb', ''), (1, 31, 1, 'blau', 'b.jpg');
                INSERT INTO dbo.aein (aein_kontext, aein_key_aein, aein_spalten, aein_reihenfolge, aein_istsichtbar) VALUES
                    ('Merkmalsbearbeitung', 'agru_warengrp', 'agru_warengrp', 1, true), ('Merkmalsbearbeitung', 'mapl_1', 'S1', 2, true),
                    ('Merkmalsbearbeitung', 'aaus_farbe', 'aaus_farbe', 3, false);
                INSERT INTO dbo.mapl VALUES (1, 'Schuhe.de');
                INSERT INTO dbo.ampl VALUES (1, 30, 1, 1)");
            // Season 3 keeps only article 30. Its variant 2 has an empty image name and drops out
            // because NurArtikelMitBild is set, which leaves one entry.
            var json = Dienste.Kanal<IMasArtikelUebersichtService>("MasArtikelUebersichtImplementation")
                .HoleAlleAlsJsonFuerFilter(Datenbank.Parameter, new MasMerkmalsbearbeitungFilterParameter { KeySaison = 3, SpaltenDefinition = "S1", NurArtikelMitBild = true });
            var artikel = Newtonsoft.Json.Linq.JArray.Parse(json).Single();
            Assert.Equal(30, (int)artikel["agru_key_agru"]);
            Assert.Equal("WG1", (string)artikel["agru_warengrp"]);
            // aaus_farbe is marked as not visible in aein, so the JSON carries no value for it.
            Assert.Null((string)artikel["aaus_farbe"]);
            // The ampl row for article 30, aaus 1 and marketplace 1 is expected to show as option
            // GleichNummer.
            Assert.Equal((int)FilterOptionen.GleichNummer, (int)artikel["Marktplaetze"].Single()["Aktiv"]["Option"]);
            // The call is expected to store '1' under option 3320, matching NurArtikelMitBild =
            // true.
            Assert.Equal("1", Datenbank.Skalar("SELECT opti_wert FROM dbo.opti WHERE opti_option = 3320").ToString());
        }

        [Fact]
        public void DasRetourenKundenanschreibenKommtUeberWcf()
        {
            // LbestTests.Daten seeds return 3, for which a credit value of 25 is expected.
            LbestTests.Daten();
            var daten = Dienste.Kanal<IRetourenKundenanschreibenService>("RetourenKundenanschreibenImplemantation")
                .HoleDatenFuer(Datenbank.Parameter, new ElvoNex.GlobaleDefinitionen.RetourenKundenanschreibenBelegparameter { KeyRvwp = 3 });
            Assert.Equal(25m, daten.Gutschriftswert);
            // The letter text is expected to name return number 3.
            Assert.Equal("zu Ihrer Retoure 3:", daten.Brieftext);
        }

        [Fact]
        public void DieLieferantenbestellungenKommenUeberWcf()
        {
            LbestTests.Bestellungen();
            var dienst = Dienste.Kanal<ILieferantenBestellungService>("LieferantenBestellungImplementation");
            // The orders come back in the requested order 700, 701, 702.
            Assert.Equal(new[] { 700, 701, 702 }, dienst.LadeLieferantenBestellungenFuer(Datenbank.Parameter, new List<int> { 700, 701, 702 }).Inhalt.Select(x => x.bkop_bestnr));
            // Executing order 700 alone is expected to succeed.
            Assert.False(dienst.FuehreBestellungDurch(Datenbank.Parameter, new List<int> { 700 }).HatFehler());
        }

        [Fact]
        public void ArtikelverwaltungUndMerkmalAenderungUeberWcf()
        {
            // Seeds article 40 with a stock of 6 in branch 1, switches the three figure groups to
            // visible, and adds a movement of -3 with booking type 9 dated one day ago.
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.abes; DELETE FROM dbo.ampl;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg, agru_key_lief) VALUES (1, 40, 'A40', 'D', 5);
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 40, 1, 'rot');
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 1, 40, 1, 1, 6);
                DELETE FROM dbo.aein; INSERT INTO dbo.aein (aein_kontext, aein_key_aein, aein_istsichtbar) VALUES ('Kennzahlen', '7TAGE', true), ('Kennzahlen', '8WOCHEN', true), ('Kennzahlen', '12MONATE', true);
                DELETE FROM dbo.bkor; INSERT INTO dbo.bkor (bkor_mandant, bkor_key_agru, bkor_key_aaus, bkor_bestandsart, bkor_buchart, bkor_menge, bkor_datum) VALUES (1, 40, 1, 'B', 9, -3, now() - interval '1 day')");
            var filter = new List<Filterkriterium> { new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "agru_key_agru", Wert = 40 } };
            var avw = Dienste.Kanal<IAvwArtikelService>("AvwArtikelImplementation").HoleAlleFuerFilterUndVorgang(Datenbank.Parameter, filter, BuchungsVorgaenge.Dispo, SichtbareSpaltenArt.Alle).Single();
            // The article number and the stock are checked as one string.
            Assert.Equal("A40 6", avw.Artikel.Grunddaten.agru_anr + " " + avw.Bestaende.Bestaende.Single().abes_m_bestand.ToString("0"));
            var kennzahlen = ((Artikeldaten)avw.Artikel).Kennzahlen;
            // The figure lists are expected with 7, 8 and 12 entries, matching the 7 days, 8 weeks
            // and 12 months in their names. The -3 movement shows as 3 in the seven-day sales.
            Assert.Equal("7 8 12 3", kennzahlen.Kennzahlen7Tage.Count + " " + kennzahlen.Kennzahlen8Wochen.Count + " " + kennzahlen.Kennzahlen12Monate.Count + " " + kennzahlen.Kennzahlen7Tage.Sum(x => x.Vk).ToString("0"));

            // Article 41 does not exist, since agru only holds article 40.
            var daten = new MasDaten { MasArtikelUebersichtListe = new List<MasArtikelUebersicht> { new MasArtikelUebersicht { agru_key_agru = 41, aaus_key_aaus = 1, Status = ElementStatus.Changed } },
                Feldnamen = new List<string> { "agru_warengrp" }, Info = new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AenderungsInfo() };
            var ergebnis = Dienste.Kanal<ElvoNex.Implementationen.Artikelverwaltung.IMasMerkmalAenderungsSpeicherer>("MasMerkmalAenderungsSpeicherer").SpeichereAenderungen(Datenbank.Parameter, daten, false);
            // The save is expected to report an error for article 41 in its per-article results
            // rather than fail as a whole.
            Assert.Contains(41, ergebnis.Where(e => e.Fehler.HatFehler()).Select(e => e.KeyAgru));
        }
    }
}
