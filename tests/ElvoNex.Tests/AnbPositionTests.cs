using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Globaledefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Tests in the same xunit collection do not run in parallel, which keeps them off each other's
    /// tables.
    /// </summary>
    [Collection("Datenbank")]
    public class AnbPositionTests
    {
        private static void _Grunddaten()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.wkop; DELETE FROM dbo.wpar; DELETE FROM dbo.wpag; DELETE FROM dbo.bpag; DELETE FROM dbo.abes;
                DELETE FROM dbo.bkop; DELETE FROM dbo.dadk; DELETE FROM dbo.dadp; DELETE FROM dbo.agru WHERE agru_key_agru = 310;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_key_lief, agru_anr) VALUES (1, 310, 78, 'A-310');
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr) VALUES (1, 610, 78, 'AB610');
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge, bpag_ek)
                    VALUES (1, 610, 1, 10, 3, 310, 1, 5, 2, 20), (1, 610, 1, 10, 4, 310, 1, 2, 2, 20);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_dispo) VALUES (1, 10, 310, 1, 3, 3)");
        }

        [Fact]
        public void GefundeneAnbPositionWirdGebuchtUndVerteilt()
        {
            _Grunddaten();
            var position = new AnbPositionImplementation().HoleAlleFuerFilterSuchParameter(Datenbank.Parameter, new AnbAuftragsauswahlFilterParameter { KeyLief = 78 }).Single();
            // Menge 7 is 5+2 ordered, and Offen 3 is (5-2)+(2-2).
            Assert.Equal("610/1 A-310 AB610: 7 offen 3", position.BestellNr + "/" + position.LfdNr + " " + position.Artikelnummer + " " + position.EigeneAuftragsnummer + ": " + position.Menge + " offen " + position.Offen);
            // Sizes 3 and 4 over quantities 5 and 2, each padded to 7 characters and joined by CR
            // LF, the same layout that SortimentsErmittler produces.
            Assert.Equal("      3      4\r\n      5      2", position.SortimentGd);

            position.Ausgewaehlt = true;
            // Books the selected position through the service channel with distribution switched
            // on and distribution key 7.
            var ergebnis = Dienste.Kanal<IAnbWareneingangBucherService>("AnbWareneingangBucher").BucheWareneingaenge(Datenbank.Parameter, new List<AnbPosition> { position }, new DruckVorgabe(),
                new WareneingangsBuchnungsEinstellungen { Eingangsdatum = new DateTime(2026, 3, 1), LieferscheinNr = "LS9", VerteilungDurchfuehren = true, KeyVert = 7 });
            Assert.False(ergebnis.Fehler != null && ergebnis.Fehler.HatFehler(), ergebnis.Fehler?.ToString());
            // Exactly one wpag row is expected: branch 10, size 3, the 3 open units, linked to
            // 610/1, with distribution 7 and flagged as distributed.
            Assert.Equal("10/3:3.00:610/1:7:true", Datenbank.Skalar("SELECT wpag_key_fili || '/' || wpag_pos_ref || ':' || wpag_menge || ':' || wpag_bestnr || '/' || wpag_lfd_nr || ':' || wpag_key_vert || ':' || wpag_verteilt FROM dbo.wpag"));
            // The received quantity on size 3 rises from 2 to 5.
            Assert.Equal(5m, Datenbank.Skalar("SELECT bpag_eing_menge FROM dbo.bpag WHERE bpag_pos_ref = 3"));

            // Nach dem Eingang ist der Auftrag nicht mehr offen; sein Wareneingang kommt mit den Schluesseln von wkop und wpag
            var listen = Dienste.Kanal<IAnbPositionService>("AnbPositionImplementation").HoleAnbPositionsListenFuer(Datenbank.Parameter, new List<AnbAusgewaehltePosition> { new AnbAusgewaehltePosition { BestellNr = 610, LaufendeNr = 1 } }, null, null, null);
            var eingang = listen.PositionenMitAuftrag.Single();
            Assert.True(eingang.KeyWkop > 0 && eingang.KeyWpag > 0 && eingang.Verteilt);
            // WeMenge 3 matches the goods receipt booked under delivery note LS9.
            Assert.Equal("LS9:3", eingang.Lieferscheinnummer + ":" + eingang.WeMenge);

            // Eine schon verteilte Wareneingangsposition wird nicht noch einmal verteilt
            var verteilung = new BuchungVerteilung { Positionen = new List<BuchungVerteilungPosition>
                { new BuchungVerteilungPosition { KeyWkop = eingang.KeyWkop, KeyWpar = eingang.KeyWpar, KeyWpag = eingang.KeyWpag, KeyVert = 8 } } };
            // Redistributing with key 8 reports an error, and the stored key stays 7.
            Assert.True(new AnbPositionImplementation().VerteilungAnwenden(Datenbank.Parameter, verteilung).HatFehler());
            Assert.Equal(7, Datenbank.Skalar("SELECT wpag_key_vert FROM dbo.wpag"));
        }

        [Fact]
        public void MengenkorrekturBuchtMehrAlsOffenUndStorniertDieRestdispo()
        {
            _Grunddaten();
            var position = new AnbPositionImplementation().HoleAlleAnbPositionenFuer(Datenbank.Parameter, new List<AnbAusgewaehltePosition> { new AnbAusgewaehltePosition { BestellNr = 610, LaufendeNr = 1 } }).Single();
            var ergebnis = new ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung.AnbMengenKorrekturBucher().Buche(Datenbank.Parameter,
                new WareneingangBuchungsParameter { Liefertermin = new DateTime(2026, 3, 2), LieferscheinNr = "LS10", RestDisposStornieren = true },
                new List<Buchungsmenge> { new Buchungsmenge { FiliKey = 10, PosRef = 3, Menge = 1 } }, position, new List<PreisPosition> { new PreisPosition { Ek = new Arek { arek_netto = 20 }, Vk = new Arvk { arvk_vk_akt = 60 } } }, new DruckVorgabe(), null);
            Assert.False(ergebnis.Fehler != null && ergebnis.Fehler.HatFehler(), ergebnis.Fehler?.ToString());
            // Only 1 of the 3 open units on size 3 is booked.
            Assert.Equal("3:1.00", Datenbank.Skalar("SELECT wpag_pos_ref || ':' || wpag_menge FROM dbo.wpag"));
            // With RestDisposStornieren set, stock becomes 1 and the dispo of size 3 drops from 3
            // to 0.
            Assert.Equal("1.000:0.000", Datenbank.Skalar("SELECT abes_m_bestand || ':' || abes_m_dispo FROM dbo.abes WHERE abes_pos_ref = 3"));
        }

        [Fact]
        public void MengenkorrekturMitLieferavisBuchtDieEkZuordnungDerGroesse()
        {
            _Grunddaten();
            // Option 1317 is set to '2' only for this test and is deleted again before the
            // asserts.
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 1317; INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 1317, '2')");
            var position = new AnbPositionImplementation().HoleAlleAnbPositionenFuer(Datenbank.Parameter, new List<AnbAusgewaehltePosition> { new AnbAusgewaehltePosition { BestellNr = 610, LaufendeNr = 1 } }).Single();
            // Marks the line as coming from a delivery advice: a DesAdv quantity and, on size 3,
            // advice header 40 and key 5 for KeyAkez.
            position.DesAdvMenge = 1;
            var groesse = position.Groessen.Single(x => x.PosRef == 3);
            groesse.KeyDadk = 40;
            groesse.KeyAkez = 5;
            var ergebnis = new ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung.AnbMengenKorrekturBucher().Buche(Datenbank.Parameter,
                new WareneingangBuchungsParameter { Liefertermin = new DateTime(2026, 3, 2), LieferscheinNr = "LS11" },
                new List<Buchungsmenge> { new Buchungsmenge { FiliKey = 10, PosRef = 3, Menge = 1 } }, position, new List<PreisPosition> { new PreisPosition { Ek = new Arek { arek_netto = 20 }, Vk = new Arvk { arvk_vk_akt = 60 } } }, new DruckVorgabe(), null);
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 1317");
            Assert.False(ergebnis.Fehler != null && ergebnis.Fehler.HatFehler(), ergebnis.Fehler?.ToString());
            // The booked row carries wpag_key_akez 5, taken from the size.
            Assert.Equal("3:1.00:5", Datenbank.Skalar("SELECT wpag_pos_ref || ':' || wpag_menge || ':' || wpag_key_akez FROM dbo.wpag"));
        }

        [Fact]
        public void LieferavisUndWareneingangBekommenIhrenStatus()
        {
            _Grunddaten();
            Datenbank.Fuehre(@"INSERT INTO dbo.dadk VALUES (1, 40, 78, 'AV1');
                INSERT INTO dbo.dadp (dadp_mandant, dadp_key_dadk, dadp_key_dadp, dadp_key_agru, dadp_key_aaus, dadp_key_fili, dadp_pos_ref, dadp_menge)
                    VALUES (1, 40, 1, 310, 1, 10, 3, 2), (1, 40, 2, 310, 1, 10, 4, 1), (1, 40, 3, 310, 1, 11, 4, 6);
                INSERT INTO dbo.wkop (wkop_key_wkop, wkop_key_lief) VALUES (50, 78);");
            var service = new AnbPositionImplementation();
            var avis = service.HoleAlleAnbPositionenDesAdvFuer(Datenbank.Parameter, new List<AnbAusgewaehltePosition> { new AnbAusgewaehltePosition { KeyDadk = 40, KeyDadpListe = new List<int> { 1, 2 } } }).Single();
            Assert.Equal("AV1: 3 von 10", avis.Lieferscheinnummer + ": " + avis.DesAdvMenge + " von " + avis.KeyFili);
            Assert.False(service.AktualisiereStatus(Datenbank.Parameter, new List<AnbDesAdvKeys> { new AnbDesAdvKeys { KeyDadk = 40, KeyDadp = 2 } }).HatFehler());
            Assert.Equal("0,7,0", Datenbank.Skalar("SELECT string_agg(dadp_status::text, ',' ORDER BY dadp_key_dadp) FROM dbo.dadp"));

            // Key 50 is passed twice, and both numbers still end up on the one wkop row.
            Assert.False(service.UebernehmeLieferscheinRechnungsNummer(Datenbank.Parameter, new List<int> { 50, 50 }, "LS5", "RE5", new DateTime(2026, 3, 3)).HatFehler());
            Assert.Equal("LS5/RE5", Datenbank.Skalar("SELECT wkop_lieferscheinnr || '/' || wkop_rechnungsnr FROM dbo.wkop"));
            Assert.Equal(new List<int> { 610 }, service.AktualisiereBestellstatus(Datenbank.Parameter, new List<int> { 610 }, 2));
            // Order 611 is not seeded, and the call throws exactly Exception, since Assert.Throws
            // does not accept subclasses.
            Assert.Throws<Exception>(() => service.AktualisiereBestellstatus(Datenbank.Parameter, new List<int> { 611 }, 2));
            // Of the two lines, 610/1 and 611/1, only one entry comes back.
            Assert.Single(service.AktualisiereGeprueft(Datenbank.Parameter, new List<BpagParameter> { new BpagParameter { BestNr = 610, LfdNr = 1 }, new BpagParameter { BestNr = 611, LfdNr = 1 } }));
        }

        [Fact]
        public void EinkaufskonditionenDesLieferantenOhneLeereKonditionsgruppe()
        {
            // This test does not call _Grunddaten and only clears and fills akek. Rows 1, 3 and 4
            // use group 3, and row 2 uses group 15 with rabatt 0. Only row 1 has beig O'K (the
            // quote is doubled for SQL). Row 3 has X, and row 4 starts after MaxLiefertermin.
            Datenbank.Fuehre(@"DELETE FROM dbo.akek;
                INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_rabatt, akek_datum_von, akek_beig)
                    VALUES (1, 1, 78, 3, 5, '2026-01-01', 'O''K'), (1, 2, 78, 15, 0, '2026-01-01', NULL), (1, 3, 78, 3, 4, '2026-01-01', 'X'), (1, 4, 78, 3, 6, '2026-09-01', NULL)");
            var konditionen = new AnbPositionImplementation().HoleEinkaufskonditionenFuerHerstellerOderLieferant(Datenbank.Parameter, new AnbAkekSelectParameter
            {
                KeyLiefOderHerst = 78, MinLiefertermin = new DateTime(2026, 3, 1), MaxLiefertermin = new DateTime(2026, 4, 1),
                KeyAuftragssaison = 1, Bestelleigenschaft = "O'K", KeyAgrus = new List<int> { 310 }
            });
            // Only row 1 is expected, which also shows that the apostrophe in Bestelleigenschaft
            // survives the query.
            Assert.Equal(new[] { 1 }, konditionen.Select(x => x.akek_key_akek));
        }
    }
}
