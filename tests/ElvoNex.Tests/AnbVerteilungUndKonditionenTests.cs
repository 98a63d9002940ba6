/*
 * Integration tests against the shared test database for moving order positions (bpag) and goods
 * receipts (wpag) to another distribution key and logging that in vlog, and for purchase
 * conditions, discounts, receipt assignments and delivery dates of order positions. Each test
 * resets only the tables it relies on with raw SQL through Datenbank.Fuehre. It then calls one
 * implementation with Datenbank.Parameter and reads the resulting rows back with Datenbank.Skalar,
 * often folded into one string by string_agg. The "Datenbank" collection keeps xUnit from running
 * these tests in parallel with other classes that share the same tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class AnbVerteilungUndKonditionenTests
    {
        /// <summary>
        /// Seeds order 500: position 1 has size rows for branches 10 and 11, and position 2 has one
        /// row, all on distribution 1. Receipts 900 and 901 belong to wkop 70 / wpar 1 and 902 to
        /// wpar 2, all on distribution 1; 901 already carries assignment 55. vlog is emptied, so
        /// log assertions only see entries from the test itself.
        /// </summary>
        private static void _Grunddaten()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.bpag; DELETE FROM dbo.bpar; DELETE FROM dbo.wpag; DELETE FROM dbo.vlog;
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 500, 1, 100, 1), (1, 500, 2, 101, 1);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_key_vert)
                    VALUES (1, 500, 1, 10, 3, 100, 1, 2, 1), (1, 500, 1, 11, 3, 100, 1, 2, 1), (1, 500, 2, 10, 3, 101, 1, 2, 1);
                INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_menge, wpag_key_vert, wpag_key_akez)
                    VALUES (1, 900, 70, 1, 3, 1, NULL), (1, 901, 70, 1, 4, 1, 55), (1, 902, 70, 2, 5, 1, NULL)");
        }

        [Fact]
        public void VerteilungAendernProtokolliertUndSetztDispoUndWareneingang()
        {
            _Grunddaten();
            // Position 1 lists no receipt keys, so its bpag rows are moved. Position 2 names
            // receipts 900 and 901, so those wpag rows are moved instead, and its own bpag row
            // stays on distribution 1.
            var liste = new List<BpagParameter>
            {
                new BpagParameter { BestNr = 500, LfdNr = 1, KeyWpags = new List<int>() },
                new BpagParameter { BestNr = 500, LfdNr = 2, KeyWpags = new List<int> { 900, 901 } }
            };
            Assert.False(new AnbVerteilungAendernImplementation().AendereVerteilung(Datenbank.Parameter, liste, 7).HatFehler());

            // nur die Position ohne Wareneingang wird in bpag umgestellt, die Wareneingaenge in wpag
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.bpag WHERE bpag_lfd_nr = 1 AND bpag_key_vert = 7"));
            Assert.Equal(1, Convert.ToInt32(Datenbank.Skalar("SELECT bpag_key_vert FROM dbo.bpag WHERE bpag_lfd_nr = 2")));
            // Receipt 902 was not listed, so it keeps distribution 1; the two listed receipts move
            // to 7.
            Assert.Equal("900:7,901:7,902:1", Datenbank.Skalar("SELECT string_agg(wpag_key_wpag || ':' || wpag_key_vert, ',' ORDER BY wpag_key_wpag) FROM dbo.wpag"));
            // Receipt entries have no order number and are shown by wpag key; position entries are
            // shown as order/position. COALESCE(vlog_bestnr, 0) sorts receipts first. 500/1
            // appears once although it has two branch rows, so the log holds one entry per
            // position, not per size row.
            Assert.Equal("900:1>7,901:1>7,500/1:1>7", Datenbank.Skalar(@"SELECT string_agg(COALESCE(vlog_bestnr || '/' || vlog_lfd_nr, vlog_key_wpag::text) || ':' || vlog_key_vert_alt || '>' || vlog_key_vert_neu, ','
                ORDER BY COALESCE(vlog_bestnr, 0), vlog_key_wpag) FROM dbo.vlog WHERE vlog_editor = 7"));
        }

        [Fact]
        public void VerteilungVorDemAnwendenPrueftDieBuchungUndStelltDieWareneingaengeUm()
        {
            _Grunddaten();
            var verteilung = new AnbVerteilungAendernImplementation();
            // A null transfer object yields exactly one error message instead of an exception.
            Assert.Equal("BuchungVerteilungTransfer ist null.", verteilung.AktualisiereVerteilungVorDemAnwenden(Datenbank.Parameter, null).Fehlermeldungen.Single().Fehlermeldung);
            // A booking that selects a distribution but carries no positions is rejected.
            Assert.True(verteilung.AktualisiereVerteilungVorDemAnwenden(Datenbank.Parameter, new BuchungVerteilung { AusgewaehlteVerteilung = new Vert { vert_key_vert = 8 } }).HatFehler());

            // The position points at receipt 902 in wkop 70 / wpar 2.
            var buchung = new BuchungVerteilung
            {
                AusgewaehlteVerteilung = new Vert { vert_key_vert = 8 },
                Positionen = new List<BuchungVerteilungPosition> { new BuchungVerteilungPosition { KeyWkop = 70, KeyWpar = 2, KeyWpag = 902 } }
            };
            Assert.False(verteilung.AktualisiereVerteilungVorDemAnwenden(Datenbank.Parameter, buchung).HatFehler());
            // Only the wpag row is switched to 8 and logged; the next assertion shows that no bpag
            // row is touched.
            Assert.Equal(8, Convert.ToInt32(Datenbank.Skalar("SELECT wpag_key_vert FROM dbo.wpag WHERE wpag_key_wpag = 902")));
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.vlog WHERE vlog_key_wpag = 902 AND vlog_key_vert_neu = 8"));
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.bpag WHERE bpag_key_vert = 8"));
        }

        [Fact]
        public void ProtokollInBloeckenErfasstAlleWareneingaenge()
        {
            _Grunddaten();
            // Adds 120 receipts, keys 1000 to 1119, on distribution 2 in wkop 71.
            Datenbank.Fuehre("INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_key_vert) SELECT 1, g, 71, 1, 2 FROM generate_series(1000, 1119) g");
            // Each parameter carries a single receipt key and no order number, so only receipt
            // entries can be logged.
            var liste = Enumerable.Range(0, 120).Select(i => new BpagParameter { KeyWpags = new List<int> { 1000 + i } }).ToList();
            Assert.False(new VerteilungsaenderungProtokollierer().Protokolliere(Datenbank.Parameter, liste, 9).HatFehler());
            // The old value 2 is read from wpag and the new value 9 is the argument; all 120 rows
            // must be present, whatever block size the logger uses internally.
            Assert.Equal(120L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.vlog WHERE vlog_key_vert_alt = 2 AND vlog_key_vert_neu = 9"));
        }

        [Fact]
        public void EinkaufskonditionenDerAnbPositionenRechnenDieDisposNeu()
        {
            // Supplier 7 gets one active additive 10 % rule (akek 1), reached through assignment
            // akez 100. The key counters for akek and akez start at 9000. Order 5000 has two size
            // rows priced 50 on assignment 100.
            Datenbank.Fuehre(@"DELETE FROM dbo.akek; DELETE FROM dbo.akez; DELETE FROM dbo.kond; DELETE FROM dbo.rabk; DELETE FROM dbo.bkop; DELETE FROM dbo.bpag;
                DELETE FROM dbo.schl WHERE schl_tabelle IN ('akek','akez'); INSERT INTO dbo.schl VALUES (1, 'akek', 9000), (1, 'akez', 9000);
                INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_lfdnr, akek_rabatt, akek_aktiv, akek_additiv) VALUES (1, 1, 7, 3, 1, 10, true, true);
                INSERT INTO dbo.akez VALUES (1, 100, 1);
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief) VALUES (1, 5000, 7);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref, bpag_menge, bpag_ek_brutto, bpag_ek, bpag_key_akez) VALUES
                  (1, 5000, 1, 11, 1, 1, 1, 2, 50, 50, 100), (1, 5000, 1, 11, 1, 1, 2, 3, 50, 50, 100)");
            var aktualisierer = new AnbKonditionAktualisierer();
            var parameter = new AnbErweiterteRabatteUebernehmenParameter
            {
                AkekListe = new AkekImplementation().HoleFuerZuordnungen(Datenbank.Parameter, new List<int> { 100 }),
                AnbPositionen = new List<AnbPosition>()
            };
            // ohne Positionen geschieht nichts
            Assert.False(aktualisierer.Aktualisiere(Datenbank.Parameter, parameter).HatFehler());
            // With an empty position list nothing is recalculated, so both rows keep their price
            // of 50.
            Assert.Equal(2L, Datenbank.Skalar("SELECT count(*) FROM dbo.bpag WHERE bpag_ek = 50"));

            parameter.AnbPositionen.Add(new AnbPosition
            {
                BestellNr = 5000, LfdNr = 1, KeyAgru = 11, KeyAaus = 1, KeyFili = 1, KeyLief = 7,
                Groessen = new List<AnbPositionGroesse>
                {
                    new AnbPositionGroesse { PosRef = 1, EkBrutto = 50, KeyAkez = 100 }, new AnbPositionGroesse { PosRef = 2, EkBrutto = 50, KeyAkez = 100 }
                }
            });
            // The rule gives 50 less 10 % = 45 on both sizes, and both are moved to a new
            // assignment.
            Assert.False(aktualisierer.Aktualisiere(Datenbank.Parameter, parameter).HatFehler());
            Assert.Equal(2L, Datenbank.Skalar("SELECT count(*) FROM dbo.bpag WHERE bpag_ek = 45 AND bpag_key_akez = 9001"));
            // The new assignment gets 9001, the next key after the seeded 9000, and it is reported
            // once although two sizes use it.
            Assert.Equal(new List<int> { 9001 }, aktualisierer.NeueZuordnungen);
        }

        [Fact]
        public void RabatteDerAnbPositionenAlsLieferantenrabatteUndRabattverteilung()
        {
            // The counter for prak starts at 9000. Order 5000 has two size rows priced 50 with no
            // discount distribution.
            Datenbank.Fuehre(@"DELETE FROM dbo.rabk; DELETE FROM dbo.rabf; DELETE FROM dbo.prap; DELETE FROM dbo.bpag;
                DELETE FROM dbo.schl WHERE schl_tabelle = 'prak'; INSERT INTO dbo.schl VALUES (1, 'prak', 9000);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref, bpag_menge, bpag_ek_brutto, bpag_ek) VALUES
                  (1, 5000, 1, 11, 1, 1, 1, 2, 50, 50), (1, 5000, 1, 11, 1, 1, 2, 3, 50, 50)");
            // One 10 % additive discount named "Messe" is also saved as a supplier discount. Only
            // size 1 of the position is listed, with net price 45.
            var parameter = new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AnbRabattSpeichernParameter
            {
                Parameter = Datenbank.Parameter,
                LieferantenRabatteSpeichern = true,
                RabattListe = new List<Rabf> { new Rabf { rabf_rabatt = 10, rabf_aktiv = true, rabf_additiv = true, rabf_bez = "Messe" } },
                Positionen = new List<AnbPosition>
                {
                    new AnbPosition { BestellNr = 5000, LfdNr = 1, KeyFili = 1, KeyLief = 7, Groessen = new List<AnbPositionGroesse> { new AnbPositionGroesse { PosRef = 1, EkBrutto = 50, EkNetto = 45 } } }
                }
            };
            Assert.False(new AnbRabattSpeicherer().SpeichereRabatte(parameter).HatFehler());
            // The supplier discount is stored in rabf with type 'L', keyed by supplier 7.
            Assert.Equal(10m, Datenbank.Skalar("SELECT rabf_rabatt FROM dbo.rabf WHERE rabf_typ = 'L' AND rabf_key_rabk = 7"));
            // One prap line is created under key 9001 with position number 1 and the discount
            // data.
            Assert.Equal("9001:1:Messe:10.00:True", Datenbank.Skalar("SELECT prap_key_prap || ':' || prap_posnr || ':' || prap_bez || ':' || prap_rabatt || ':' || CASE WHEN prap_additiv THEN 'True' END FROM dbo.prap"));
            // Only pos_ref 1 was listed, so only it gets net price 45 and the link to 9001;
            // pos_ref 2 keeps 50 and no link.
            Assert.Equal("1:45.00:9001,2:50.00:", Datenbank.Skalar("SELECT string_agg(bpag_pos_ref || ':' || bpag_ek || ':' || COALESCE(bpag_key_prak::text, ''), ',' ORDER BY bpag_pos_ref) FROM dbo.bpag"));

            // ohne Rabatte keine Rabattverteilung, die Preise werden dennoch geschrieben
            parameter.LieferantenRabatteSpeichern = false;
            // A list holding only a zero discount counts as no discounts.
            parameter.RabattListe = new List<Rabf> { new Rabf { rabf_rabatt = 0 } };
            parameter.Positionen[0].Groessen[0].EkNetto = 44;
            Assert.False(new AnbRabattSpeicherer().SpeichereRabatte(parameter).HatFehler());
            // The new price 44 is still written, and the link to the discount distribution is
            // cleared.
            Assert.Equal("1:44.00:", Datenbank.Skalar("SELECT bpag_pos_ref || ':' || bpag_ek || ':' || COALESCE(bpag_key_prak::text, '') FROM dbo.bpag WHERE bpag_pos_ref = 1"));
            // No second prap line is added, and the earlier one is still there.
            Assert.Equal(1L, Datenbank.Skalar("SELECT count(*) FROM dbo.prap"));
        }

        [Fact]
        public void ZuordnungenDerWareneingaenge()
        {
            _Grunddaten();
            IWpagService wpag = new WpagImplementation();

            // Receipt 900 belongs to wkop 70 / wpar 1, so it gets assignment 56.
            Assert.False(wpag.AktualisiereZuordnungen(Datenbank.Parameter, 70, 1, new List<int> { 900 }, 56).HatFehler());
            Assert.Equal(56, Datenbank.Skalar("SELECT wpag_key_akez FROM dbo.wpag WHERE wpag_key_wpag = 900"));
            // 902 gehoert zu wpar 2: keine Zuordnung
            Assert.True(wpag.AktualisiereZuordnungen(Datenbank.Parameter, 70, 1, new List<int> { 902 }, 56).HatFehler());
        }

        [Fact]
        public void LieferterminDerAusgewaehltenPositionen()
        {
            _Grunddaten();
            var liefertermin = new AnbLieferterminImplementation();
            // An empty selection is not an error.
            Assert.False(liefertermin.AktualisiereLiefertermin(Datenbank.Parameter, new List<AnbAusgewaehltePosition>(), DateTime.Today).HatFehler());
            // 500/2 exists and 599/1 does not; the missing one yields an error while the existing
            // one is still updated.
            var fehler = liefertermin.AktualisiereLiefertermin(Datenbank.Parameter, new List<AnbAusgewaehltePosition>
            {
                new AnbAusgewaehltePosition { BestellNr = 500, LaufendeNr = 2 },
                new AnbAusgewaehltePosition { BestellNr = 599, LaufendeNr = 1 }
            }, new DateTime(2027, 3, 1));
            // The single error message names the missing position as order/position.
            Assert.Contains("599/1", fehler.Fehlermeldungen.Single().Fehlermeldung);
            Assert.Equal(new DateTime(2027, 3, 1), Datenbank.Skalar("SELECT bpar_liefzeit FROM dbo.bpar WHERE bpar_lfd_nr = 2"));
            // Position 1 was not selected and keeps no delivery date; the `?? DBNull.Value` lets
            // the assertion hold whether Skalar returns null or DBNull.
            Assert.Equal(DBNull.Value, Datenbank.Skalar("SELECT bpar_liefzeit FROM dbo.bpar WHERE bpar_lfd_nr = 1") ?? DBNull.Value);
        }
    }
}
