/*
 * Integration tests of the returns module: the overview query and its filters, quantity and stock
 * bookings, splitting credits and shipping costs by value, voucher numbers and vouchers, list
 * updates, stock returns per size and default values for new returns. The constructor reseeds four
 * returns: 1 open, 2 closed with status 9, 3 at another supplier with customer status 9, 4 in
 * mandant 2, plus 2 pieces of stock for article 100, which is marked deleted. Two tests show that
 * a batch with a failing position changes neither stock nor returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Kundenbestellung.Backend;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class RetourenTests
    {
        public RetourenTests()
        {
            // Article 100 gets agru_deldat so the receipt test can show it being reactivated;
            // return 2 carries bonnr_bereinigt 12345 for the number search.
            Datenbank.Fuehre(@"
DELETE FROM dbo.rvwp; DELETE FROM dbo.rvwb; DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.lief; DELETE FROM dbo.abes; DELETE FROM dbo.kabp;
INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_bez, agru_deldat) VALUES (1, 100, '4711', 'Pumps', '2024-01-01');
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_bild_name) VALUES (1, 100, 1, 'p.jpg');
INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'Gabor');
INSERT INTO dbo.rvwb (rvwb_mandant, rvwb_key_rvwb, rvwb_druckdatum, rvwb_key_lief, rvwb_retourennummer, rvwb_editor) VALUES (1, 1, '2024-05-02', 5, '12345', 7);
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 10, 100, 1, 3, 2);
INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_menge, rvwp_retourennummer, rvwp_key_lief, rvwp_key_fili, rvwp_pos_ref, rvwp_status_lieferant, rvwp_status_kunde, rvwp_anlagedatum, rvwp_bonnr_bereinigt) VALUES
 (1, 1, 100, 1, 3, '12345', 5, 10, 3, 0, 0, '2024-05-02', NULL),
 (1, 2, 100, 1, 1, '99', 5, 10, 3, 9, 9, '2024-05-01', '12345'),
 (1, 3, 100, 1, 1, '12346', 6, 10, 3, 0, 9, '2024-05-03', NULL),
 (2, 4, 100, 1, 1, '12345', 5, 10, 3, 0, 0, '2024-05-02', NULL);");
        }

        private static RetourenUebersichtMapper _Mapper()
        {
            // The mapper takes its SQL from the statement builder; each test calls
            // AktualisiereSqlStatements before querying.
            return new RetourenUebersichtMapper(new RvwUebersichtSqlErsteller(new RetListenDefinitionen(), new FilterJoinsRvwp(false), false), new WinWaResourcenManager());
        }

        private static List<RetourenUebersicht> _Hole(RetourenUebersichtMapper mapper, RvwUebersichtFilterParameter filterParameter)
        {
            var filter = new RvwUebersichtFilterProvider().ErstelleFilterFuer(Datenbank.Parameter, filterParameter);
            var ferg = new List<Ferg> { new Ferg { ferg_listenreferenz = 3 }, new Ferg { ferg_listenreferenz = 5 }, new Ferg { ferg_listenreferenz = 105 } };
            return mapper.HoleRetourenFuer(Datenbank.Parameter, filter, ferg, new ArtikellistenDefinitionenErmittler().HoleArtikellistenDefinitionen(Datenbank.Parameter)).ToList();
        }

        [Fact]
        public void DieUebersichtHoltDieOffenenRetourenDesMandantenMitDenSpaltenDerListe()
        {
            var mapper = _Mapper();
            mapper.MitBild = true;
            // MitBild is set before the statements are built so the image column is selected.
            mapper.AktualisiereSqlStatements();

            var retouren = _Hole(mapper, new RvwUebersichtFilterParameter { MitBild = true });

            // Returns 2 (status 9) and 4 (mandant 2) are left out, and 3 precedes 1 in the result.
            Assert.Equal(new[] { 3, 1 }, retouren.Select(x => x.rvwp_key_rvwp));
            Assert.Equal("4711", retouren[0].agru_anr);
            Assert.Equal("Gabor", retouren[1].lief_kurz);
            Assert.Equal("p.jpg", retouren[0].aaus_bild_name);
            // The CSV statements leave the image column empty even with MitBild set.
            mapper.AktualisiereSqlStatementsFuerCsv();
            Assert.Null(_Hole(mapper, new RvwUebersichtFilterParameter { MitBild = true })[0].aaus_bild_name);
        }

        [Fact]
        public void DieFilterDerUebersichtSchraenkenEin()
        {
            var mapper = _Mapper();
            mapper.AktualisiereSqlStatements();

            // The dot in 12.345 is ignored; return 1 matches by retourennummer and 2 by
            // rvwp_bonnr_bereinigt, and ErledigteAnzeigen admits 2 despite status 9.
            Assert.Equal(new[] { 1, 2 }, _Hole(mapper, new RvwUebersichtFilterParameter { Retourennr = "12.345", ErledigteAnzeigen = true, KeyLief = 5 }).Select(x => x.rvwp_key_rvwp).OrderBy(x => x));
            // A leading * matches the end of 12346, and a one-day range keeps only return 3.
            Assert.Equal(new[] { 3 }, _Hole(mapper, new RvwUebersichtFilterParameter { Retourennr = "*6", Von = new DateTime(2024, 5, 3), Bis = new DateTime(2024, 5, 3) }).Select(x => x.rvwp_key_rvwp));
            // The key list allows 1 and 3, and customer status 0 removes 3.
            Assert.Equal(new[] { 1 }, _Hole(mapper, new RvwUebersichtFilterParameter { BenuUserId = 7, KeyStatusKunde = 0, KeyRvwp = new List<int> { 1, 3 } }).Select(x => x.rvwp_key_rvwp));
            Assert.Throws<ArgumentNullException>(() => new RvwUebersichtFilterProvider().ErstelleFilterFuer(Datenbank.Parameter, null));
        }

        [Fact]
        public void DieKassenbonpositionEinerKundenretoureAktiviertIhrenArtikel()
        {
            // Two positions of the same receipt that differ only in bonpos and quantity.
            Datenbank.Fuehre("INSERT INTO dbo.kabp (kabp_key_fili, kabp_kasse, kabp_key_kast, kabp_bonnr, kabp_bonpos, kabp_key_agru, kabp_menge) VALUES (10, 2, 3, 44, 1, 100, 1), (10, 2, 3, 44, 2, 100, 5)");
            var such = new RvwAusgewaehlteKassenbonPosition { KeyFili = 10, Kasse = 2, Kassenstart = 3, Bon = 44, Bonposition = 2, KeyAgru = 100 };

            // Bonposition 2 selects the row with quantity 5; without IstArtikelAktiviert the
            // deleted article stays deleted.
            Assert.Equal(5m, new RvwKassenbonPositionImplementation().HoleFuer(Datenbank.Parameter, such).kabp_menge);
            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.agru WHERE agru_deldat IS NOT NULL")));

            such.IstArtikelAktiviert = true;
            // With IstArtikelAktiviert the same lookup clears agru_deldat.
            Assert.Equal(5m, new RvwKassenbonPositionImplementation().HoleFuer(Datenbank.Parameter, such).kabp_menge);
            Assert.Equal(0L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.agru WHERE agru_deldat IS NOT NULL")));
        }

        [Fact]
        public void DieMengenkorrekturEinerLagerretoureBuchtRetoureUndBestand()
        {
            var buchung = new BuchungMengenKorrekturFuerLagerRetoure();
            buchung.Positionen.Add(new BuchungMengenKorrekturFuerLagerRetourePosition { KeyRvwp = 1, Menge = 5 });

            // Return 1 goes from 3 to 5, and the stock of 2 falls by the difference of 2 to 0.
            var ergebnis = new RetourenUebersichtBuchungService().Buche(Datenbank.Parameter, buchung);

            Assert.False(ergebnis.Fehlerhaft());
            // Buche stores the given parameter on the booking.
            Assert.Equal(Datenbank.Parameter, buchung.Parameter);
            Assert.Equal(5m, Convert.ToDecimal(Datenbank.Skalar("SELECT rvwp_menge FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1")));
            Assert.Equal(0m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes")));
        }

        [Fact]
        public void EineMengenkorrekturOhneBestandEndetMitFehlercode4UndBuchtNichts()
        {
            var buchung = new BuchungMengenKorrekturFuerLagerRetoure();
            buchung.Positionen.Add(new BuchungMengenKorrekturFuerLagerRetourePosition { KeyRvwp = 1, Menge = 1 });
            buchung.Positionen.Add(new BuchungMengenKorrekturFuerLagerRetourePosition { KeyRvwp = 2, Menge = 9 });

            var ergebnis = new RetourenUebersichtBuchungService().Buche(Datenbank.Parameter, buchung);

            // Return 2's 9 pieces exceed the stock, the procedure returns 4, and return 1's valid
            // change is not applied either.
            Assert.Equal("4", ergebnis.Fehler.Fehlermeldungen.Single().Fehlermeldung);
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT rvwp_menge FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1")));
            Assert.Equal(2m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes")));
            buchung.Positionen.RemoveAt(0);
            // An unknown return key also fails.
            buchung.Positionen[0].KeyRvwp = 77;
            Assert.True(new RetourenUebersichtBuchungService().Buche(Datenbank.Parameter, buchung).Fehlerhaft());
        }
            [Fact]
        public void DieGutschriftWirdNachWertAufDieOffenenRetourenVerteilt()
        {
            Datenbank.Fuehre(@"UPDATE dbo.rvwp SET rvwp_ek_netto = 10, rvwp_menge = 2 WHERE rvwp_key_rvwp = 1;
UPDATE dbo.rvwp SET rvwp_ek_netto = 10, rvwp_reparatur = 10, rvwp_status_lieferant = 0 WHERE rvwp_key_rvwp = 2;
UPDATE dbo.rvwp SET rvwp_ek_netto = 20, rvwp_status_lieferant = 9 WHERE rvwp_key_rvwp = 3;");

            // Return 3, with supplier status 9, gets 0, and the stored values equal the returned
            // list.
            var liste = new GutschriftVerteiler().Verteile(Datenbank.Parameter, 10m, new List<int> { 1, 2, 3 });

            Assert.Equal(new[] { 3.33m, 3.34m, 0m }, liste.Select(x => x.rvwp_gutschriftswert));
            Assert.Equal(3.34m, Convert.ToDecimal(Datenbank.Skalar("SELECT rvwp_gutschriftswert FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 2")));
            Assert.Equal(0m, Convert.ToDecimal(Datenbank.Skalar("SELECT rvwp_gutschriftswert FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 3")));
            // Return 4 belongs to mandant 2, so nothing is distributed; a negative amount is an
            // argument error.
            Assert.Empty(new GutschriftVerteiler().Verteile(Datenbank.Parameter, 10m, new List<int> { 4 }));
            Assert.Throws<ArgumentException>(() => new GutschriftVerteiler().Verteile(Datenbank.Parameter, -1m, new List<int> { 1 }));
        }
            [Fact]
        public void DieGutscheinnummerHatDasPraefixUndDieNaechsteNummer()
        {
            // Removing the prefix option and the rgnr counter makes the sequence start from
            // scratch.
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 6005; DELETE FROM dbo.schl WHERE schl_tabelle = 'rgnr'");
            var ermittler = new RetourenGutscheinnummerErmittler();
            ermittler.InitialisiereDbZugriff(DatenzugriffFabrik.ErzeugeDbZugriff());

            // Without option 6005 no number can be built.
            Assert.True(ermittler.Ermittle(Datenbank.Parameter).HatFehler());
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 6005, '', 'RG', NULL)");
            // The prefix RG is followed by the counter padded to ten digits, and each call takes
            // the next value.
            Assert.Equal("RG0000000001", ermittler.Ermittle(Datenbank.Parameter).EingefuegterSchluessel);
            Assert.Equal("RG0000000002", ermittler.Ermittle(Datenbank.Parameter).EingefuegterSchluessel);
        }
            [Fact]
        public void DieVersandkostenGehenNachWertAufDieOffenenRetouren()
        {
            var retouren = new List<Rvwp>
            {
                new Rvwp { rvwp_menge = 1, rvwp_ek_netto = 10 }, new Rvwp { rvwp_menge = 1, rvwp_ek_netto = 5, rvwp_reparatur = 5 },
                new Rvwp { rvwp_menge = 1, rvwp_ek_netto = 100, rvwp_status_lieferant = 8 }, new Rvwp { rvwp_menge = 2, rvwp_ek_netto = 5 }
            };

            // Weights are quantity × net price plus repair: 10, 5 + 5 and 2 × 5, each 10; the row
            // with supplier status 8 is skipped. Thirds of 10 round to 3.33, and the last row
            // takes the remaining 3.34.
            new VersandkostenVerteiler().Verteile(retouren, 10m);

            Assert.Equal(new decimal?[] { 3.33m, 3.33m, null, 3.34m }, retouren.Select(x => x.rvwp_versandkosten));
            // A list holding only the skipped row leaves its value null.
            new VersandkostenVerteiler().Verteile(retouren.Skip(2).Take(1).ToList(), 5m);
            Assert.Null(retouren[2].rvwp_versandkosten);
        }
            [Fact]
        public void EinRetourengutscheinWirdErstelltEingetragenUndGesperrt()
        {
            // Starts without options 358, 6004 and 8002 and with a fresh rgnr counter; only the
            // prefix RG is set.
            Datenbank.Fuehre("DELETE FROM dbo.guts; DELETE FROM dbo.opti WHERE opti_option IN (358, 6004, 6005, 8002); DELETE FROM dbo.schl WHERE schl_tabelle = 'rgnr'; INSERT INTO dbo.opti VALUES (1, 6005, '', 'RG', NULL)");
            var verwalter = new RetourenGutscheinVerwalter();
            verwalter.InitialisereDbZugriff(DatenzugriffFabrik.ErzeugeDbZugriff());

            // A zero amount fails, and so does 25 while options 6004 and 8002 are missing.
            Assert.True(verwalter.Erstelle(Datenbank.Parameter, 1, 0m).Fehler.HatFehler());
            Assert.True(verwalter.Erstelle(Datenbank.Parameter, 1, 25m).Fehler.HatFehler());
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 6004, '', '3', NULL), (1, 8002, '', '1', NULL)");
            var antwort = verwalter.Erstelle(Datenbank.Parameter, 1, 25m);

            Assert.False(antwort.Fehler.HatFehler());
            Assert.StartsWith("RG00000000", antwort.GutscheinNr);
            Assert.Equal(antwort.KeyGuts, Convert.ToInt32(Datenbank.Skalar("SELECT rvwp_key_guts FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1")));
            // The voucher stores guta 3 from option 6004, the amount 25.00 and VAT true, and
            // return 1 points to it through rvwp_key_guts.
            Assert.Equal("3|25.00|True", Datenbank.Skalar("SELECT guts_key_guta || '|' || guts_betrag_erstellt || '|' || CASE WHEN guts_mwst THEN 'True' ELSE 'False' END FROM dbo.guts WHERE guts_nummer = '" + antwort.GutscheinNr + "'"));

            // Blocking sets guts_gesperrt and status 4 and unlinks the voucher from return 1.
            Assert.False(verwalter.Sperre(Datenbank.Parameter, 1, antwort.KeyGuts).HatFehler());
            Assert.Equal(4, Convert.ToInt32(Datenbank.Skalar("SELECT guts_status FROM dbo.guts WHERE guts_gesperrt IS NOT NULL")));
            Assert.Null(Datenbank.Skalar("SELECT rvwp_key_guts FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1"));
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 358, '', '1', NULL)");
            // With option 358 the number after RG has fourteen digits instead of ten.
            Assert.Matches("^RG[0-9]{14}$", verwalter.Erstelle(Datenbank.Parameter, 2, 5m).GutscheinNr);
            // den Gutschein gibt es nicht: der Dienst meldet den Fehler des Sperrens
            Assert.True(new RetourePositionImplementation().SperreGutschein(Datenbank.Parameter, 1, 999999).HatFehler());
        }
            [Fact]
        public void DieListenaenderungTrifftNurOffeneRetourenUndVerteiltDieVersandkosten()
        {
            // Net price 2 for all returns gives weights 3 × 2 = 6 for return 1 and 1 × 2 = 2 for
            // return 3.
            Datenbank.Fuehre("UPDATE dbo.rvwp SET rvwp_ek_netto = 2");
            var aktualisierer = new RetourenAktualisierer();
            aktualisierer.InitialisereService(new RvwpImplementation());

            // Return 2 has supplier status 9 and is skipped entirely; 8 split 6 : 2 gives 6.00 and
            // 2.00, and remark and flag reach only the open returns.
            var fehler = aktualisierer.Aktualisiere(Datenbank.Parameter, new List<int> { 1, 2, 3 }, new RvwListenUpdate { Versandkosten = 8m, Bemerkung = "Paket", Retoure = true });

            Assert.False(fehler.HatFehler());
            Assert.Equal("1|6.00|Paket|true;2|||false;3|2.00|Paket|true", Datenbank.Skalar(@"SELECT string_agg(rvwp_key_rvwp || '|' || COALESCE(rvwp_versandkosten::text, '') || '|' || COALESCE(rvwp_bemerkung, '') || '|' || rvwp_retoure::text, ';' ORDER BY rvwp_key_rvwp)
  FROM dbo.rvwp WHERE rvwp_mandant = 1"));
            // An amount of 0 is written as 0, not ignored.
            aktualisierer.Aktualisiere(Datenbank.Parameter, new List<int> { 1 }, new RvwListenUpdate { Versandkosten = 0m, Retoure = true });
            Assert.Equal(0m, Convert.ToDecimal(Datenbank.Skalar("SELECT rvwp_versandkosten FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1")));
        }
            [Fact]
        public void EineLagerretoureLegtJeGroesseEineRetoureAnUndNimmtDenBestand()
        {
            // The rvwp counter is set to 50 so the next key is 51.
            Datenbank.Fuehre("DELETE FROM dbo.schl WHERE schl_tabelle = 'rvwp'; INSERT INTO dbo.schl (schl_mandant, schl_tabelle, schl_letzter) VALUES (1, 'rvwp', 50)");
            var position = new RetourePosition
            {
                rvwp_key_agru = 100, rvwp_key_aaus = 1, rvwp_key_fili = 20, rvwp_key_fili_bestand = 10, rvwp_key_lief = 5, rvwp_bestand_reduzieren = true,
                rvwp_vertrauenslimit = true, rvwp_ek_netto = 12.5m, rvwp_bemerkung = "defekt",
                GroessenListe = new List<GroesseSuche> { new GroesseSuche { grps_pos_ref = 3, Menge = 2 }, new GroesseSuche { grps_pos_ref = 4, Menge = 0 } }
            };

            // Size 4 with quantity 0 gets no return, so one key comes back.
            var schluessel = new ElvoNex.Implementationen.Artikelverwaltung.Buchungen.LagerRetourenFilialverschiebungBucher().Buche(Datenbank.Parameter, position);

            Assert.Equal(new[] { 51 }, schluessel);
            // The return is booked for branch 20 with supplier status 9, while its 2 pieces leave
            // the stock of branch 10 given in rvwp_key_fili_bestand.
            Assert.Equal("2.000|3|20|9|12.50|defekt|true", Datenbank.Skalar("SELECT rvwp_menge || '|' || rvwp_pos_ref || '|' || rvwp_key_fili || '|' || rvwp_status_lieferant || '|' || rvwp_ek_netto || '|' || rvwp_bemerkung || '|' || rvwp_bestand_gebucht FROM dbo.rvwp WHERE rvwp_key_rvwp = 51"));
            Assert.Equal(0m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes WHERE abes_key_fili = 10")));
            position.GroessenListe.Clear();
            // An empty size list books nothing.
            Assert.Empty(new ElvoNex.Implementationen.Artikelverwaltung.Buchungen.LagerRetourenFilialverschiebungBucher().Buche(Datenbank.Parameter, position));
        }
            [Fact]
        public void DerErsatzEinerKundenretoureGehtAusDemBestandOderGarNicht()
        {
            var buchung = new BuchungAbgangFuerKundenretoure { Parameter = Datenbank.Parameter, KeyFili = 10, KeyAgru = 100, KeyAaus = 1, PosRef = 3, Menge = 1 };

            // The replacement takes 1 of the 2 pieces in stock.
            Assert.False(new ElvoNex.Implementationen.Buchungen.AbgangFuerKundenretoureImplementation().Buche(new List<BuchungAbgangFuerKundenretoure> { buchung }).HatFehler());
            Assert.Equal(1m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes")));

            var ohneBestand = new BuchungAbgangFuerKundenretoure { Parameter = Datenbank.Parameter, KeyFili = 99, KeyAgru = 100, KeyAaus = 1, PosRef = 3, Menge = 1 };
            // Branch 99 has no stock, so the batch fails and its first booking is not applied
            // either: stock stays 1.
            Assert.True(new ElvoNex.Implementationen.Buchungen.AbgangFuerKundenretoureImplementation().Buche(new List<BuchungAbgangFuerKundenretoure> { buchung, ohneBestand }).HatFehler());
            Assert.Equal(1m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes")));
        }

        [Fact]
        public void DasKundenanschreibenSpeichertNurSeineFelder()
        {
            var mapper = new RetourePositionMapper();
            var retoure = mapper.HoleAlleFuerFilter(Datenbank.Parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "rvwp_key_rvwp", 1)).Single();
            // Status, publication date and quantity are changed, but only the first two are
            // written; rvwp_menge stays 3.
            retoure.rvwp_status_kunde = 3;
            retoure.rvwp_kunde_veroeffentlicht_am = new DateTime(2024, 6, 1);
            retoure.rvwp_menge = 99;

            mapper.SpeichereFuerKundenanschreiben(Datenbank.Parameter, retoure);

            Assert.Equal("3|2024-06-01 00:00:00|3.000", Datenbank.Skalar("SELECT rvwp_status_kunde || '|' || rvwp_kunde_veroeffentlicht_am || '|' || rvwp_menge FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1"));
        }

        [Fact]
        public void EineRetoureWirdErfasstGeholtUndAlsLagerretoureJeGroesseGebucht()
        {
            Datenbank.Fuehre("DELETE FROM dbo.schl WHERE schl_tabelle = 'rvwp'; INSERT INTO dbo.schl (schl_mandant, schl_tabelle, schl_letzter) VALUES (1, 'rvwp', 50)");
            var impl = new RetourePositionImplementation();
            // A customer return with replacement; saving takes its 2 pieces out of branch 10 and
            // marks rvwp_bestand_gebucht.
            var neu = new RetourePosition { rvwp_mandant = 1, Status = ElementStatus.Neu, rvwp_key_agru = 100, rvwp_key_aaus = 1, rvwp_key_fili = 10, rvwp_pos_ref = 3, rvwp_menge = 2, rvwp_kunde_hat_ersatz = true };

            var fehler = impl.Speichere(Datenbank.Parameter, neu);

            Assert.False(fehler.HatFehler(), string.Join(";", fehler.Fehlermeldungen.Select(x => x.Fehlermeldung)));
            // The counter at 50 gives key 51.
            Assert.Equal("51", fehler.EingefuegterSchluessel);
            Assert.Equal(0m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes")));
            Assert.True(impl.HoleRetoureFuer(Datenbank.Parameter, 51).rvwp_bestand_gebucht);
            // Two sizes with quantities give two stock returns.
            var lager = impl.SpeichereRetourenMitGroessenListe(Datenbank.Parameter, new RetourePosition { rvwp_mandant = 1, Status = ElementStatus.Neu, rvwp_key_agru = 100, rvwp_key_aaus = 1, rvwp_key_fili = 10,
                GroessenListe = new List<GroesseSuche> { new GroesseSuche { grps_pos_ref = 3, Menge = 1 }, new GroesseSuche { grps_pos_ref = 4, Menge = 2 } } });
            Assert.False(lager.Fehler.HatFehler(), string.Join(";", lager.Fehler.Fehlermeldungen.Select(x => x.Fehlermeldung)));
            Assert.Equal(2, lager.Positionen.Count());
            Assert.False(impl.UpdateListe(Datenbank.Parameter, new List<int> { 51 }, new RvwListenUpdate { Bemerkung = "x" }).HatFehler());
            Assert.Equal("x", Datenbank.Skalar("SELECT rvwp_bemerkung FROM dbo.rvwp WHERE rvwp_key_rvwp = 51"));
        }

        [Fact]
        public void EineNeueRetoureBekommtDieStandardwerteDesBenutzersVorDenenFuerAlle()
        {
            // Editor 0's defaults apply to all, editor 7 overrides the remark, and editor 8's
            // value must not appear. Rate code 1 has rates 16, 19 and a future 25; code 2 has 7.
            Datenbank.Fuehre(@"DELETE FROM dbo.stand; DELETE FROM dbo.pers; DELETE FROM dbo.fili; DELETE FROM dbo.reva; DELETE FROM dbo.mwst; DELETE FROM dbo.mwkz;
INSERT INTO dbo.stand (stand_mandant, stand_control, stand_editor, stand_bez, stand_wert) VALUES
 (1, 'RetourenVerwaltungControl', 0, 'rvwp_key_pers', '3'), (1, 'RetourenVerwaltungControl', 0, 'rvwp_key_fili', '10'), (1, 'RetourenVerwaltungControl', 0, 'rvwp_reva', 'DHL'),
 (1, 'RetourenVerwaltungControl', 0, 'rvwp_bemerkung', 'alle'), (1, 'RetourenVerwaltungControl', 7, 'rvwp_bemerkung', 'meine'), (1, 'RetourenVerwaltungControl', 8, 'rvwp_bemerkung', 'fremd');
INSERT INTO dbo.pers (pers_mandant, pers_key_pers, pers_pers, pers_kurz) VALUES (1, 3, 42, 'Anna');
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 10, 'F10');
INSERT INTO dbo.reva (reva_mandant, reva_reva, reva_revk, reva_key_mwkz) VALUES (1, 'DHL', 4.95, 2);
INSERT INTO dbo.mwkz (mwkz_key_mwkz, mwkz_mwst_typ) VALUES (1, 1), (2, 2);
INSERT INTO dbo.mwst (mwst_key_mwst, mwst_key_mwkz, mwst_proz, mwst_ab) VALUES (1, 1, 16, '2020-01-01'), (2, 1, 19, '2023-01-01'), (3, 2, 7, '2020-01-01'), (4, 1, 25, '2099-01-01')");
            var impl = new RetoureImplementationMitStandardwerten();

            var retoure = impl.HoleRetoureMitStandardwerten(Datenbank.Parameter);

            // Shows editor 7's remark over the general one, person and branch resolved from their
            // keys, the current 19 % rather than the future 25 %, shipping 4.95 with the 7 % of
            // its code 2, and editor 7 as creator.
            Assert.Equal("0|meine|Anna|42|F10|10|19|4.95|7|7", string.Join("|", retoure.rvwp_retourenart, retoure.rvwp_bemerkung, retoure.pers_kurz, retoure.pers_pers, retoure.fili_kurz, retoure.fili_fili,
                retoure.rvwp_kosten_mwst_proz.ToString("0.##"), retoure.rvwp_versandkosten.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), retoure.rvwp_versandkosten_mwst_proz.ToString("0.##"), retoure.rvwp_anlageeditor));
            // The stock return variant uses retourenart 1.
            Assert.Equal(1, impl.HoleLagerRetoureMitStandardwerten(Datenbank.Parameter).rvwp_retourenart);

            // Editor 7's remark is replaced, and a non-numeric quantity is stored without error.
            Assert.False(impl.SpeichereStandardwerte(new List<Standardwert> { new Standardwert { stand_control = "RetourenVerwaltungControl", stand_editor = 7, stand_bez = "rvwp_bemerkung", stand_wert = "neu" },
                new Standardwert { stand_control = "RetourenVerwaltungControl", stand_editor = 7, stand_bez = "rvwp_menge", stand_wert = "abc" } }, Datenbank.Parameter).HatFehler());
            var werte = impl.LadeStandardwerte(Datenbank.Parameter);
            Assert.Equal(new[] { "alle", "neu" }, werte.Where(x => x.stand_bez == "rvwp_bemerkung").Select(x => x.stand_wert).OrderBy(x => x));
            // Loaded defaults include rvwp_status_kunde 0, which was never inserted.
            Assert.Equal("0", werte.Single(x => x.stand_bez == "rvwp_status_kunde").stand_wert);
            // The original values include an empty remark for editor 0.
            Assert.Contains(impl.LadeUrsprungswerteDerStandardwerte(Datenbank.Parameter), x => x.stand_bez == "rvwp_bemerkung" && x.stand_wert == "" && x.stand_editor == 0);

            // ein Standardwert, der nicht passt (rvwp_menge "abc"): die leere Retoure ohne Standardwerte
            var leer = impl.HoleRetoureMitStandardwerten(Datenbank.Parameter);
            Assert.Null(leer.rvwp_bemerkung);
            Assert.Equal(0, leer.rvwp_key_pers);
        }
    }
}
