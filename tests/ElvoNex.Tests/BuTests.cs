/*
 * Integration tests for stock transfers between branches by delivery note. They cover receipt,
 * partial receipt with differences, both kinds of cancellation, returns, and background booking
 * that writes to a request log. Further tests cover the transfer report, CSV export, scanner
 * lookups, saving delivery-note headers, print defaults, and label and record-card print jobs. The
 * constructor wipes and seeds the tables for the scenario described on the class. Small helpers
 * read back stock per branch and size, a position's quantity, open quantity and status, transfer
 * positions per document, and print jobs as pipe-joined rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ElvoNex.Implementationen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Implementationen;
using Implementationen.Buchungen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Transfers, Lieferscheine und Druck. Zwei Artikellieferscheine im Paket PK1 von Filiale 8 (Nord) an 7 (Mitte):
    /// LS1 ueber das Transferkonto mit den Groessen 42 (2 Stueck, lsbp 11) und 43 (1, lsbp 12), LS2 direkt (Buchungsart 5) mit 42 (1, lsbp 21).
    /// </summary>
    [Collection("Datenbank")]
    public class BuTests
    {
        /// <summary>
        /// One set of server parameters serves all tests; it is read once when the class is
        /// initialised.
        /// </summary>
        private static readonly ServerParameter P = Datenbank.Parameter;

        /// <summary>
        /// The only seeded stock is 5 units of size 3 in branch 7, so every other branch and size
        /// starts at 0. Both notes were created two days ago, which the report shows as 2 days.
        /// Every position starts with status 1 and its full quantity open.
        /// </summary>
        public BuTests()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.lsbk; DELETE FROM dbo.lsbp; DELETE FROM dbo.lsbd; DELETE FROM dbo.abes; DELETE FROM dbo.wabe; DELETE FROM dbo.drjo;
DELETE FROM dbo.mand; DELETE FROM dbo.benu; DELETE FROM dbo.reql; DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.fili; DELETE FROM dbo.lief;
DELETE FROM dbo.grps; DELETE FROM dbo.aean; DELETE FROM dbo.opti; DELETE FROM dbo.schl; DELETE FROM dbo.bkop; DELETE FROM dbo.bpag;
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 7, 17, 'Mitte'), (1, 8, 18, 'Nord');
INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_bez, agru_key_lief, agru_limod, agru_gg) VALUES (1, 100, '123456', 'Sneaker', 5, 'Runner', 'D');
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe, aaus_lianr, aaus_lagerplatz) VALUES (1, 100, 1, 'SW', 'L-77', 'A0102');
INSERT INTO dbo.lief VALUES (1, 5, 'Hersteller & Co');
INSERT INTO dbo.grps VALUES (1, 'D', 3, '42'), (1, 'D', 4, '43');
INSERT INTO dbo.aean VALUES (1, 100, 1, 3, '4001234567890');
INSERT INTO dbo.lsbk VALUES (1, 1, 'LS1', 'PK1', now() - interval '2 days', 'anna', 0), (1, 2, 'LS2', 'PK1', now() - interval '2 days', 'anna', 5);
INSERT INTO dbo.lsbp (lsbp_mandant, lsbp_key_lsbp, lsbp_key_lsbk, lsbp_von_key_fili, lsbp_an_key_fili, lsbp_key_agru, lsbp_key_aaus, lsbp_pos_ref, lsbp_menge, lsbp_menge_offen, lsbp_status)
VALUES (1, 11, 1, 8, 7, 100, 1, 3, 2, 2, 1), (1, 12, 1, 8, 7, 100, 1, 4, 1, 1, 1), (1, 21, 2, 8, 7, 100, 1, 3, 1, 1, 1);
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 7, 100, 1, 3, 5);");
        }

        private static decimal _Bestand(int keyFili, int posRef)
        {
            // The sum covers all articles and companies for the branch and size. COALESCE turns
            // "no row" into 0.
            return Convert.ToDecimal(Datenbank.Skalar($"SELECT COALESCE(SUM(abes_m_bestand), 0) FROM dbo.abes WHERE abes_key_fili = {keyFili} AND abes_pos_ref = {posRef}"));
        }

        /// <summary>Menge|offen|Status der Lieferscheinposition.</summary>
        private static string _Lsbp(int key)
        {
            // Uses the PostgreSQL || operator, so the result reads like "2|0|3".
            return (string)Datenbank.Skalar($"SELECT lsbp_menge || '|' || lsbp_menge_offen || '|' || lsbp_status FROM dbo.lsbp WHERE lsbp_key_lsbp = {key}");
        }

        private static IList<TrfsPosition> _Positionen(string beleg)
        {
            // A package number such as PK1 returns the positions of every delivery note in that
            // package.
            return new TrfsPositionImplementation().HoleTransferPositionFuer(P, beleg).TrfsPositionen;
        }

        private static string[] _Druckjobs()
        {
            var zeilen = new List<string>();
            // Rows are read in key order, so the expected arrays follow the order in which jobs
            // were created.
            DatenzugriffFabrik().LiesDaten("SELECT drjo_jobnr, drjo_drucktyp, drjo_art, drjo_key_fili, drjo_pos_ref, drjo_menge, drjo_etikettentyp FROM dbo.drjo ORDER BY drjo_key_drjo", null, leser =>
            {
                while (leser.Read())
                {
                    // Invariant culture fixes the decimal point (3.000). A NULL column becomes an
                    // empty string, which gives the trailing "|".
                    zeilen.Add(string.Join("|", Enumerable.Range(0, leser.FieldCount).Select(i => Convert.ToString(leser.GetValue(i), CultureInfo.InvariantCulture))));
                }
            });
            return zeilen.ToArray();
        }

        private static ElvoNex.Datenzugriff.IDbZugriff DatenzugriffFabrik()
        {
            // Each call gets its own data access object from the factory.
            return ElvoNex.Datenzugriff.DatenzugriffFabrik.ErzeugeDbZugriff();
        }

        [Fact]
        public void TransfereingangBuchtDenBestandDerEmpfangsfilialeUndDrucktDenLieferschein()
        {
            var implementation = new TrfsPositionImplementation();
            var positionen = _Positionen("LS1");
            // Before booking, both LS1 sizes show as printed, with their full quantities open.
            Assert.Equal(new[] { "42|Gedruckt|2", "43|Gedruckt|1" }, positionen.Select(x => x.Groesse + "|" + x.TrfsStatus + "|" + x.Offen));

            // Only delivery-note printing is requested here.
            var ergebnis = implementation.BucheTransfers(P, positionen, new TrfsBuchnungsEinstellungen { DruckVorgabe = new DruckVorgabe { Lieferschein = true } });

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            Assert.All(ergebnis.TrfsPositionen, x => Assert.Equal(StatusTransfer.Eingebucht, x.StatusTransfer));
            Assert.All(ergebnis.TrfsPositionen, x => Assert.NotNull(x.Empfangen));
            // Branch 7, size 3: 5 seeded + 2 received = 7. Size 4: 0 + 1 = 1.
            Assert.Equal(7m, _Bestand(7, 3));
            Assert.Equal(1m, _Bestand(7, 4));
            // Position 11 keeps quantity 2, open drops to 0 and status becomes 3.
            Assert.Equal("2|0|3", _Lsbp(11));
            // The sending branch's size-3 stock stays at 0 when the receipt is booked.
            Assert.Equal(0m, _Bestand(8, 3));
            // One movement of 2 units from branch 8 to 7 is logged.
            Assert.Equal("1", Datenbank.Skalar("SELECT COUNT(*) || '' FROM dbo.wabe WHERE wabe_von_key_fili = 8 AND wabe_an_key_fili = 7 AND wabe_menge = 2"));
            // A single delivery-note job ('L') for branch 7 with pos_ref 0, covering 2 + 1 = 3
            // units.
            Assert.Equal(new[] { "1|1|L|7|0|3.000|" }, _Druckjobs());
        }

        [Fact]
        public void TeilempfangStorniertMitDifferenzenDenRestZurVersandfiliale()
        {
            // Only 1 unit of each position is received, and differences are handled with setting
            // 1.
            var einstellungen = new TrfsBuchnungsEinstellungen { Menge = 1, DifferenzenEinstellung = 1 };

            var ergebnis = new TrfsPositionImplementation().BucheTransfers(P, _Positionen("LS1"), einstellungen);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // Position 11 shrinks from 2 to 1 unit; open drops to 0 and status becomes 3.
            Assert.Equal("1|0|3", _Lsbp(11));
            Assert.Equal("1|0|3", _Lsbp(12));
            // Branch 7, size 3: 5 + 1 = 6.
            Assert.Equal(6m, _Bestand(7, 3));
            // The unreceived unit of position 11 goes back to branch 8.
            Assert.Equal(1m, _Bestand(8, 3));
            // Position 12 was fully received (1 of 1), so nothing returns for size 4.
            Assert.Equal(0m, _Bestand(8, 4));
        }

        [Fact]
        public void StornoDesEmpfangsBuchtDirekteVerschiebungZurueckUndTransfersWiederUnterwegs()
        {
            var implementation = new TrfsPositionImplementation();
            var einstellungen = new TrfsBuchnungsEinstellungen();
            // Booking the whole package gives branch 7, size 3: 5 + 2 (LS1) + 1 (LS2) = 8.
            implementation.BucheTransfers(P, _Positionen("PK1"), einstellungen);
            Assert.Equal(8m, _Bestand(7, 3));

            var ergebnis = implementation.BucheTransferStornos(P, _Positionen("PK1"), einstellungen, TrfsStornoTypEnum.nur_Empfang);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // LS1 went through the transfer account, so its positions return to "in transit" with
            // their full open quantity.
            Assert.Equal("2|2|1", _Lsbp(11));
            Assert.Equal("1|1|1", _Lsbp(12));
            // LS2 was a direct shift (type 5): its position gets status 4 with nothing open.
            Assert.Equal("1|0|4", _Lsbp(21));
            Assert.Equal(5m, _Bestand(7, 3));
            // The directly shifted unit goes back to the sender, and branch 7 falls back to its
            // seeded 5.
            Assert.Equal(1m, _Bestand(8, 3));
        }

        [Fact]
        public void StornoDesVersandsGibtDieOffeneMengeDerVersandfilialeZurueck()
        {
            // The shipment of the not-yet-received LS1 is cancelled.
            var ergebnis = new TrfsPositionImplementation().BucheTransferStornos(P, _Positionen("LS1"), new TrfsBuchnungsEinstellungen(), TrfsStornoTypEnum.nur_Versand);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // Quantity and open quantity drop to 0, with status 4.
            Assert.Equal("0|0|4", _Lsbp(11));
            // The sender gets back the open 2 of size 3 and 1 of size 4; the receiver stays at 5.
            Assert.Equal(2m, _Bestand(8, 3));
            Assert.Equal(1m, _Bestand(8, 4));
            Assert.Equal(5m, _Bestand(7, 3));
        }

        [Fact]
        public void RetoureBuchtOffeneUndEmpfangenePositionenZurVersandfiliale()
        {
            var implementation = new TrfsPositionImplementation();
            // Only LS2 is received first: 5 + 1 = 6 in branch 7.
            implementation.BucheTransfers(P, _Positionen("LS2"), new TrfsBuchnungsEinstellungen());
            Assert.Equal(6m, _Bestand(7, 3));

            var ergebnis = implementation.BucheTransferRetoure(P, _Positionen("PK1"), new TrfsBuchnungsEinstellungen());

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // All three positions end with status 5. The open LS1 positions are zeroed, while the
            // received LS2 position keeps its quantity of 1.
            Assert.Equal(new[] { "0|0|5", "0|0|5", "1|0|5" }, new[] { _Lsbp(11), _Lsbp(12), _Lsbp(21) });
            Assert.Equal(5m, _Bestand(7, 3));
            // Branch 8, size 3: 2 still open from position 11 + 1 received on position 21 = 3.
            Assert.Equal(3m, _Bestand(8, 3));
            // The movement recorded for the return runs from branch 7 back to 8.
            Assert.Equal("7>8", Datenbank.Skalar("SELECT wabe_von_key_fili || '>' || wabe_an_key_fili FROM dbo.wabe"));
        }

        [Fact]
        public void HintergrundbuchungBuchtDenLieferscheinUndSchreibtFehlerInsAnfrageprotokoll()
        {
            // The extreme stock on branch 7, size 4 makes the LS1 booking fail, as the expected
            // message below shows. Both request-log rows start without an exception text.
            Datenbank.Fuehre(@"INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 7, 100, 1, 4, 999999999);
INSERT INTO dbo.reql VALUES (1, 1, NULL), (1, 2, NULL)");

            // je Aufruf eine Implementation, wie sie der Host erzeugt
            Assert.False(new TrfsPositionImplementation().BucheTransfersAsync(P, "LS1", new ReqlImplementation(), new Reql { reql_mandant = 1, reql_key_reql = 1 }).HatFehler());
            // The background call reports no error at once; the real outcome is only visible later
            // in the database.
            Assert.False(new TrfsPositionImplementation().BucheTransfersAsync(P, "LS2", new ReqlImplementation(), new Reql { reql_mandant = 1, reql_key_reql = 2 }).HatFehler());
            // Missing arguments are reported as an error right away.
            Assert.True(new TrfsPositionImplementation().BucheTransfersAsync(null, "LS2", null, null).HatFehler());

            // Polls at most 100 × 100 ms, about 10 s, until the background task writes to request
            // row 1.
            for (var i = 0; i < 100 && Datenbank.Skalar("SELECT reql_exception FROM dbo.reql WHERE reql_key_reql = 1") == null; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("Die Transfereingänge zum Lieferschein LS1 konnten nicht gebucht werden.", Datenbank.Skalar("SELECT reql_exception FROM dbo.reql WHERE reql_key_reql = 1"));
            // The failed LS1 booking leaves position 11 unbooked.
            Assert.Equal("2|2|1", _Lsbp(11));
            // Waits the same way until LS2 has been booked in the background.
            for (var i = 0; i < 100 && _Lsbp(21) != "1|0|3"; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("1|0|3", _Lsbp(21));
            // A successful booking leaves the request row's exception empty.
            Assert.Null(Datenbank.Skalar("SELECT reql_exception FROM dbo.reql WHERE reql_key_reql = 2"));
        }

        [Fact]
        public void TransferberichtFasstDieGroessenJeArtikellieferscheinZusammen()
        {
            // The report reads the company name and the creator's login from these rows.
            Datenbank.Fuehre("INSERT INTO dbo.mand VALUES (1, 'Schuh AG'); INSERT INTO dbo.benu VALUES (7, 'anna.admin')");

            var report = new TrfsReportImplementation().HoleReportFuer(P, new TrfsReportParameter { Lieferscheine = new List<string> { "PK1" } });

            Assert.Equal("Schuh AG|anna.admin", report.Firma + "|" + report.Ersteller);
            // One line per article delivery note: sizes joined with ';', quantity, open quantity,
            // age in days and sending > receiving branch name. LS1 has 2 + 1 = 3 units.
            Assert.Equal(new[] { "LS1|PK1|42;43|3|3|2|Nord>Mitte", "LS2|PK1|42|1|1|2|Nord>Mitte" },
                report.Positionen.Select(x => string.Join("|", x.ArtikelLieferscheinnummer, x.PaketLieferscheinnummer, x.Sortiment, x.Menge, x.Offen, x.Tage, x.VonFiliale + ">" + x.AnFiliale)));
            // Nothing has been received yet, so no receipt date is set.
            Assert.All(report.Positionen, x => Assert.Null(x.Empfangen));
        }

        [Fact]
        public void ExportSchreibtDieTransfersAlsCsvInDenTransferordner()
        {
            var implementation = new TrfsExportImplementation();
            // Without option 5002 there is no export folder, and the export fails with a general
            // message.
            Assert.Equal("Der Vorgang ist fehlgeschlagen.", implementation.ExportiereDatenFuer(P, new TrfsAuswahlFilterParameter { Belegnummer = "LS1" }).ToString());

            // A fresh temporary folder for each run keeps earlier files out of the checks.
            var ordner = Path.Combine(Path.GetTempPath(), "elvonex-bu-" + Guid.NewGuid().ToString("N"));
            // Option 5002 carries the export folder in its fourth column.
            Datenbank.Fuehre($"INSERT INTO dbo.opti VALUES (1, 5002, '', '{ordner}', NULL)");
            try
            {
                var ergebnis = implementation.ExportiereDatenFuer(P, new TrfsAuswahlFilterParameter { Belegnummer = "LS1" });

                Assert.True(ergebnis.Erfolgreich(), ergebnis.ToString());
                // The file is written to a Transfer subfolder, and its path is returned as Inhalt.
                Assert.Equal(Path.Combine(ordner, "Transfer", "TransferExport_test.csv"), ergebnis.Inhalt);
                var zeilen = File.ReadAllLines(ergebnis.Inhalt);
                Assert.StartsWith("ArtikelLieferscheinnummer;PaketLieferscheinnummer;Artikelnummer;", zeilen[0]);
                // One header line plus the two LS1 positions.
                Assert.Equal(3, zeilen.Length);
                // Unlike the order letter, the CSV keeps the ampersand in the supplier name
                // unescaped.
                Assert.StartsWith("LS1;PK1;123456;Hersteller & Co;L-77;Runner;42;Nord;Mitte;anna;Gedruckt;", zeilen[1]);
            }
            finally
            {
                // The folder is removed in finally, so it goes even when an assertion fails.
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void ScannerFindetLieferscheineNachLieferscheinArtikelUndLagerplatz()
        {
            // Option 189 holds a display mask that formats the article number 123456 as 123-456.
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 189, '', '###-###', NULL)");
            var implementation = new TfLieferscheinImplementation();

            // The trailing line break from scanner input is accepted. Branch 7 is the receiving
            // branch, and quantity 3 is 2 + 1.
            var lieferschein = implementation.HoleLieferscheinFuer(P, "LS1\r\n", 7);
            Assert.Equal("LS1|Nord|3|3|123-456|100", string.Join("|", lieferschein.Lieferscheinnummer, lieferschein.VonFiliale, lieferschein.Menge, lieferschein.Offen, lieferschein.Artikel.Artikelnummer, lieferschein.Artikel.KeyAgru));

            // The EAN points to size 3 of the seeded article, which appears on both notes sent to
            // branch 7.
            var ueberArtikel = implementation.HoleLieferscheinUeberArtikel(P, "4001234567890", 7);
            Assert.True(ueberArtikel.Gefunden);
            Assert.Equal(new[] { "LS1", "LS2" }, ueberArtikel.Lieferscheine.Select(x => x.Lieferscheinnummer));
            // Branch 8 only sends these notes, so the lookup for it finds nothing; an unknown code
            // finds nothing either.
            Assert.False(implementation.HoleLieferscheinUeberArtikel(P, "4001234567890", 8).Gefunden);
            Assert.False(implementation.HoleLieferscheinUeberArtikel(P, "999", 7).Gefunden);

            // Once LS2 has nothing open, the lookup by storage location leaves it out.
            Datenbank.Fuehre("UPDATE dbo.lsbp SET lsbp_menge_offen = 0 WHERE lsbp_key_lsbk = 2");
            Assert.Equal(new[] { "LS1" }, implementation.HoleLieferscheineUeberLagerplatz(P, "A0102", 7).Select(x => x.Lieferscheinnummer));
        }

        [Fact]
        public void LieferscheinkoepfeWerdenGespeichertGelesenUndGeloescht()
        {
            var implementation = new LsbkImplementation();
            // A new header with key 3 is added next to the two seeded ones.
            var kopf = new Lsbk { lsbk_mandant = 1, lsbk_key_lsbk = 3, lsbk_nummer = "LS3", Status = ElementStatus.Neu };

            Assert.False(implementation.Speichere(P, kopf).HatFehler());
            Assert.Equal("LS3", implementation.HoleAlleFuerFilter(P, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "lsbk_key_lsbk", 3)).Single().lsbk_nummer);
            Assert.False(implementation.Loesche(P, kopf).HatFehler());
            // After the delete, only the two seeded headers remain.
            Assert.Equal(2L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.lsbk"));
        }

        [Fact]
        public void DruckvorgabenKommenAusDenOptionenDesBenutzersSonstAllerBenutzer()
        {
            var implementation = new DruckVorgabeImplementation();
            // With no options stored, every process has all print types off and is enabled.
            Assert.All(implementation.Lade(P).Values, x => Assert.Equal("False|False|False|True", x.Karteikarte + "|" + x.Lieferschein + "|" + x.Etikett + "|" + x.Enabled));

            // Options 2201, 2203 and 2212 are stored both with '0' and with a user value in the
            // third column. The expectations show which row wins for each process.
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 2201, '0', '1', NULL), (1, 2203, '0', '1', NULL), (1, 2203, '7', '0', NULL), (1, 2212, '7', '1', NULL), (1, 2212, '9', '0', NULL)");
            var vorgaben = implementation.Lade(P);

            Assert.Equal(5, vorgaben.Count);
            var wareneingang = vorgaben[BuchungsVorgaenge.WareneingangBuchen];
            Assert.Equal("True|False|False", wareneingang.Karteikarte + "|" + wareneingang.Lieferschein + "|" + wareneingang.Etikett);
            Assert.True(vorgaben[BuchungsVorgaenge.Bestandsaenderung].Etikett);
            Assert.False(vorgaben[BuchungsVorgaenge.AbstimmungBuchen].Karteikarte);
        }

        [Fact]
        public void EtikettenFuerDisposUndBestaendeGehenInDenLetztenDruckjobEinNeuerBeginntEinenNeuen()
        {
            // The seeded branch-7 row gets dispo 2. Branch 8 gets dispo 1 for size 4, and a row
            // for company 2 must not be printed.
            Datenbank.Fuehre(@"UPDATE dbo.abes SET abes_m_dispo = 2;
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_dispo, abes_m_bestand) VALUES (1, 8, 100, 1, 4, 1, 0), (2, 8, 100, 1, 3, 9, 9)");
            var implementation = new BuchungDruckImplementation();

            // Labels for all dispos of the article go into the latest print job.
            var fehler = implementation.BucheFuerAlleDispos(P, 100, 1);
            Assert.False(fehler.HatFehler(), fehler.ToString());
            Assert.Equal(3m, decimal.Parse(fehler.EingefuegterSchluessel, CultureInfo.CurrentCulture));
            // Stock labels join the same job instead of opening a new one.
            Assert.False(implementation.BucheFuerAlleBestaende(P, 100, 1).HatFehler());
            Assert.False(implementation.ErstelleNeuenEtikettenDruckjob(new BuchungDruck
            {
                Parameter = P, KeyAgru = 100, KeyAaus = 1, DruckeEtikett = true,
                Positionen = new List<BuchungDruckPosition> { new BuchungDruckPosition { KeyFili = 7, PosRef = 4, Menge = 4 } }
            }).HatFehler());

            // Job 1 holds dispo 2 for 7/3, dispo 1 for 8/4 and stock 5 for 7/3; the explicitly new
            // job is job 2. The company-2 row with 9 units does not appear.
            Assert.Equal(new[] { "1|1|E|7|3|2.000|", "1|1|E|8|4|1.000|", "1|1|E|7|3|5.000|", "2|1|E|7|4|4.000|" }, _Druckjobs());
        }

        [Fact]
        public void SammeldruckNachArtikelmerkmalenDrucktEtikettenFuerDisposUndBestandUndKarteikarten()
        {
            Datenbank.Fuehre("UPDATE dbo.abes SET abes_m_dispo = 2");
            // The filter picks the article by article number. Dispo and stock labels are combined,
            // and a record card is printed as well.
            var parameter = new Sammeldruck
            {
                Filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "agru_anr", "123456"),
                Dispo = true, Bestand = true, Etiketten = true, Karteikarte = true, EtikettenTyp = new Etikettentyp { EtikettentypBezeichnung = "Schuh" }
            };

            var fehler = new SammeldruckImplementation().ErstelleDruckjobs(P, parameter);

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // Branch 7, size 3: dispo 2 + stock 5 = 7 labels of type 'Schuh'. The record card
            // ('K') is a single job line with branch and size 0.
            Assert.Equal(new[] { "1|5|E|7|3|7.000|Schuh", "1|5|K|0|0|1.000|" }, _Druckjobs());
        }

        [Fact]
        public void SammeldruckNachAuftragDrucktDieOffenenDisposJeFilialeUndGroesse()
        {
            // Order 500 has size 3 (5 ordered, 2 received) and size 4 (1 ordered, 3 received) in
            // branch 7. Order 501 lies outside the filter.
            Datenbank.Fuehre(@"INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief) VALUES (1, 500, 0), (1, 501, 0);
INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge)
VALUES (1, 500, 1, 7, 3, 100, 1, 5, 2), (1, 500, 1, 7, 4, 100, 1, 1, 3), (1, 501, 1, 8, 3, 100, 1, 4, NULL)");
            var parameter = new Sammeldruck
            {
                Filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "bpag_bestnr", 500),
                Dispo = true, Etiketten = true, NeueDruckjobs = true
            };

            var fehler = new SammeldruckImplementation().ErstelleDruckjobs(P, parameter);

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // Only 5 - 2 = 3 is printed. Size 4 has received more than it ordered, so it has
            // nothing open, and order 501 is filtered out.
            Assert.Equal(new[] { "1|5|E|7|3|3.000|" }, _Druckjobs());
        }
    }
}
