/*
 * Checks the article key-figure calculation against a seeded database. The constructor pins the
 * clock and culture, empties the booking, order, return, promotion and visibility tables, and
 * inserts one article (group 100, variant 1) for client 1; Dispose restores the clock and culture.
 * The first test reads the visible figures through the service channel, and the second calls the
 * time-series, promotion and return services directly. The third shows hidden figures keeping
 * their defaults, and the fourth writes return rows through the service and reads them back with
 * SQL.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Sharing the Datenbank collection keeps xUnit from running these tests in parallel with the
    /// other database classes, which matters because they replace the static clock and rewrite the
    /// same tables.
    /// </summary>
    [Collection("Datenbank")]
    public class KennzahlenTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor replaces the clock so Dispose can restore it; xUnit
        /// builds a new instance for each test, so every test saves and restores its own copy.
        /// </summary>
        private readonly Func<DateTime> _Uhr = DatumsBereitsteller.Jetzt;
        private readonly CultureInfo _Kultur = Thread.CurrentThread.CurrentCulture;

        public KennzahlenTests()
        {
            // A fixed noon in mid-May makes the relative windows deterministic: the May promotion
            // is current, the July one lies ahead, the two June order positions are in the future
            // and the April one is past.
            DatumsBereitsteller.Jetzt = () => new DateTime(2024, 5, 15, 12, 0, 0);
            // Set before any figure is computed, so culture-dependent conversions in the code
            // under test do not depend on the machine settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // Client 1 has two type 9 rows (the sales, -4 and -1 units), one type 16 row of +1
            // with negated amounts (the return), a 10-unit receipt in April and a stock type D row
            // of 5 units. The client 2 row of -7 units is included in none of the expected values.
            // Two of the three return rows belong to variant 1, and the position of promotion 4
            // carries a deletion date.
            Datenbank.Fuehre(@"
DELETE FROM dbo.bkor; DELETE FROM dbo.bpar; DELETE FROM dbo.rvwp; DELETE FROM dbo.aein; DELETE FROM dbo.pmap; DELETE FROM dbo.pmak;
DELETE FROM dbo.aaus; DELETE FROM dbo.opti;
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_war_eing_dat) VALUES (1, 100, 1, '2024-04-01');
INSERT INTO dbo.bkor (bkor_mandant, bkor_key_agru, bkor_key_aaus, bkor_bestandsart, bkor_buchart, bkor_menge, bkor_ek_netto, bkor_ek_brutto, bkor_vk_ist_netto, bkor_vk_ist_brutto, bkor_datum) VALUES
 (1, 100, 1, 'B', 9, -4,  80,   0, 160, 190, '2024-05-14 10:00'),
 (1, 100, 1, 'B', 9, -1,  20,   0,  40,  48, '2024-05-10 10:00'),
 (1, 100, 1, 'B', 16, 1, -20,   0, -40, -48, '2024-05-12 10:00'),
 (1, 100, 1, 'B', 1, 10, 200, 250,   0,   0, '2024-04-01 08:00'),
 (1, 100, 1, 'D', 2,  5,   0,   0,   0,   0, '2024-05-01 08:00'),
 (2, 100, 1, 'B', 9, -7,   0,   0,   0,   0, '2024-05-14 10:00');
INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_liefzeit, bpar_fs_anzahl) VALUES
 (1, 1, 1, 100, 1, '2024-06-01', 0), (1, 1, 2, 100, 1, '2024-06-10', 3), (1, 2, 1, 100, 1, '2024-04-01', 3);
INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_menge) VALUES
 (1, 1, 100, 1, 1), (1, 2, 100, 1, 2), (1, 3, 100, 2, 5);
INSERT INTO dbo.pmak (pmak_mandant, pmak_key_pmak, pmak_von, pmak_bis) VALUES (1, 1, '2024-03-01', '2024-03-31'), (1, 2, '2024-05-01', '2024-05-31'), (1, 3, '2024-07-01', '2024-07-31'), (1, 4, '2024-05-10', '2024-05-31');
INSERT INTO dbo.pmap (pmap_key_pmap, pmap_mandant, pmap_key_pmak, pmap_key_agru, pmap_key_aaus, pmap_key_fili, pmap_pos_ref, pmap_deldat) VALUES
 (1, 1, 1, 100, 1, 0, 0, NULL), (2, 1, 2, 100, 1, 0, 0, NULL), (3, 1, 3, 100, 1, 0, 0, NULL), (4, 1, 4, 100, 1, 0, 0, '2024-05-11');
INSERT INTO dbo.aein (aein_kontext, aein_key_aein, aein_istsichtbar) VALUES
 ('Kennzahlen', 'ONLINERETOURENQUOTE', true), ('Kennzahlen', 'TURNOVERRATE', true), ('Kennzahlen', 'DECKUNGSBEITRAG', true),
 ('Kennzahlen', 'NAECHSTERLIEFERTERMIN', true), ('Kennzahlen', 'LETZTERWARENEINGANG', true), ('Kennzahlen', 'RETOURENMENGE', true),
 ('Kennzahlen', 'LETZTESPROMOTIONDATUM', true), ('Kennzahlen', '7TAGE', true), ('Kennzahlen', '12MONATE', true),
 ('Kennzahlen', '8WOCHEN', true), ('Kennzahlen', 'PROFIT', true), ('Kennzahlen', 'ABVERKAUFSQUOTE', true), ('Kennzahlen', 'PROFITVALUE', true),
 ('Kennzahlen', 'PROFITABILITY', true), ('Kennzahlen', 'LETZTESVERKAUFSDATUM', true), ('Kennzahlen', 'LETZTESBESTELLDATUM', true);");
        }

        public void Dispose()
        {
            DatumsBereitsteller.Jetzt = _Uhr;
            Thread.CurrentThread.CurrentCulture = _Kultur;
        }

        [Fact]
        public void ErmittleFuerTraegtDieSichtbarenKennzahlenEin()
        {
            // Resolves the calculator by name through Dienste.Kanal, unlike the third test, which
            // constructs it directly.
            var k = Dienste.Kanal<IArtikelKennzahlenErmittler>("ArtikelKennzahlenErmittler").ErmittleFuer(Datenbank.Parameter, 100, 1);

            // Sales total 5 units and 1 came back, so 20.00 is 1 of 5 as a percentage with two
            // decimals.
            Assert.Equal(20.00m, k.Kennzahlen_Retourenquote);
            Assert.Equal(0.16m, k.Kennzahlen_Tor);
            Assert.Equal(35.71m, k.Kennzahlen_Deckungsbeitrag); // (VK 200 - EK 100 der Verkaeufe) / EK 280 des Bestands
            Assert.Equal(40.00m, k.Kennzahlen_Abverkaufsquote); // 4 verkauft (5 - 1 Retoure) / (4 + 6 Bestand)
            Assert.Equal(42.11m, k.Kennzahlen_Profit); // (VK netto 160 - EK 80) / VK brutto 190 nach Retoure
            // Net sales of 160 + 40 - 40 = 160, minus the purchase cost of those rows, 80 + 20 -
            // 20 = 80, gives 80.00.
            Assert.Equal(80.00m, k.Kennzahlen_ProfitValue);
            Assert.Equal(20.00m, k.Kennzahlen_Profitability);
            // The later of the two type 9 rows for client 1, on the 14th rather than the 10th.
            Assert.Equal(new DateTime(2024, 5, 14, 10, 0, 0), k.Kennzahlen_LetzterVerkauf);
            // Only the stock type D row supplies this date; no other seed row carries that time.
            Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0), k.Kennzahlen_LetzteBestellung);
            // Only the two June positions lie after the pinned now. The earlier one gives the next
            // delivery date, and the later one, the only future row with a non-zero
            // bpar_fs_anzahl, gives the next distribution.
            Assert.Equal(new DateTime(2024, 6, 1), k.Kennzahlen_NaechsterLiefertermin);
            Assert.Equal(new DateTime(2024, 6, 10), k.Kennzahlen_NaechsteVerteilung);
            Assert.Equal(new DateTime(2024, 4, 1), k.Kennzahlen_LetzterWareneingang);
            Assert.True(k.ArtikelHatBuchungen);
            // Return rows 1 and 2 (1 + 2 units) match variant 1; row 3 with 5 units belongs to
            // variant 2 and is not counted.
            Assert.Equal(3m, k.Kennzahlen_Retourenmenge);
            // The March promotion is older, the July one has not started, and promotion 4 has only
            // a deleted position, so the May promotion starting on the 1st is expected.
            Assert.Equal(new DateTime(2024, 5, 1), k.Kennzahlen_LetztePromotion);
            // The series have fixed lengths (7 days, 12 months, 8 weeks) whether or not a day has
            // bookings; only the booked days and months are checked for values.
            Assert.Equal(7, k.Kennzahlen7Tage.Count);
            Assert.Equal(4m, k.Kennzahlen7Tage.Single(x => x.Tag == 14).Vk);
            Assert.Equal(1m, k.Kennzahlen7Tage.Single(x => x.Tag == 10).Vk);
            Assert.Equal(12, k.Kennzahlen12Monate.Count);
            // April holds the 10-unit receipt and May the five sold units.
            Assert.Equal(10m, k.Kennzahlen12Monate.Single(x => x.Monat == 4).We);
            Assert.Equal(5m, k.Kennzahlen12Monate.Single(x => x.Monat == 5).Vk);
            Assert.Equal(8, k.Kennzahlen8Wochen.Count);
            // The 8-week sums equal the overall totals, so both the April receipt and the May
            // sales fall inside this window.
            Assert.Equal(5m, k.Kennzahlen8Wochen.Sum(x => x.Vk));
            Assert.Equal(10m, k.Kennzahlen8Wochen.Sum(x => x.We));
        }

        [Fact]
        public void DieDiensteDerZeitreihenPromotionUndRetourenLiefernIhreWerte()
        {
            // Queried directly for the first half of May, the service returns only days with
            // bookings (10, 12, 14). The stock type D row adds no day, and the return day 12 shows
            // 0 sold.
            var tage = new KennzahlenWerteZeitraumImplementation().HoleKennzahlenFuerTageOderWochen(Datenbank.Parameter, 100, new DateTime(2024, 5, 1), new DateTime(2024, 5, 16));
            Assert.Equal(new[] { 10, 12, 14 }, tage.Select(x => x.Tag).ToArray());
            Assert.Equal(new[] { 1m, 0m, 4m }, tage.Select(x => x.Vk).ToArray());
            // The 10th of May in this year falls in calendar week 19, which each day row carries
            // next to its day number.
            Assert.Equal(19, tage.Single(x => x.Tag == 10).Woche);

            // Only April and May come back, so months without bookings are left out here, unlike
            // the twelve entries asserted in the first test.
            var monate = new KennzahlenWerteZeitraumImplementation().HoleKennzahlenFuerMonate(Datenbank.Parameter, 100, new DateTime(2024, 1, 1), new DateTime(2024, 6, 1));
            Assert.Equal(new[] { 4, 5 }, monate.Select(x => x.Monat).ToArray());

            var promotion = new KennzahlenWertePromotionImplementation().HoleKennzahlenPromotion(Datenbank.Parameter, 100);
            Assert.Equal(new DateTime(2024, 5, 1), promotion.Single().LetztePromotion);
            // An article without promotion positions yields an empty, non-null list.
            Assert.Empty(new KennzahlenWertePromotionImplementation().HoleKennzahlenPromotion(Datenbank.Parameter, 999));

            Assert.Equal(3m, new RvwpImplementation().HoleKennzahlenWerte(Datenbank.Parameter, 100, 1).Retourenmenge);
            // A variant without return rows gives 0 rather than an error.
            Assert.Equal(0m, new RvwpImplementation().HoleKennzahlenWerte(Datenbank.Parameter, 100, 9).Retourenmenge);
        }

        [Fact]
        public void OhneSichtbareFelderBleibenDieKennzahlenLeer()
        {
            // With no visibility rows every figure is skipped, so numbers stay 0 and dates and
            // series stay null.
            Datenbank.Fuehre("DELETE FROM dbo.aein");
            var k = new ArtikelKennzahlenErmittler().ErmittleFuer(Datenbank.Parameter, 100, 1);
            Assert.Equal(0m, k.Kennzahlen_Retourenquote);
            Assert.Null(k.Kennzahlen_NaechsterLiefertermin);
            Assert.Null(k.Kennzahlen7Tage);
        }

        [Fact]
        public void RvwpPrimitiveSchreibenStatusUndGutschein()
        {
            var dienst = new RvwpImplementation();
            // The write primitives report through an error object instead of throwing, so each
            // call is checked with HatFehler and its effect separately via SQL.
            Assert.False(dienst.AktualisiereRetoureNachDemDrucken(Datenbank.Parameter, 1, "R-1", 3, 3).HatFehler());
            Assert.Equal("R-1", Datenbank.Skalar("SELECT rvwp_retourennummer FROM dbo.rvwp WHERE rvwp_key_rvwp = 1"));
            Assert.False(dienst.UpdateGutschein(Datenbank.Parameter, 1, 77, 12.5m, null).HatFehler());
            Assert.Equal(77, Datenbank.Skalar("SELECT rvwp_key_guts FROM dbo.rvwp WHERE rvwp_key_rvwp = 1"));
            // Resetting rows 1 and 2 writes 0 to rvwp_status_lieferant and stores the passed 4 as
            // rvwp_key_wunsch, as the two Assert.All checks show.
            Assert.False(dienst.SetzeStatusLieferantZurueck(Datenbank.Parameter, new[] { 1, 2 }, 4).HatFehler());
            var retouren = dienst.HoleRetourenFuer(Datenbank.Parameter, new[] { 1, 2 });
            Assert.All(retouren, r => Assert.Equal(0, r.rvwp_status_lieferant));
            Assert.All(retouren, r => Assert.Equal(4, r.rvwp_key_wunsch));
            // Only the loaded object is changed; UpdateListeRvwp writes the list back, and the
            // quantity of 9 in the database proves the round trip.
            retouren.First().rvwp_menge = 9;
            Assert.False(dienst.UpdateListeRvwp(Datenbank.Parameter, retouren).HatFehler());
            Assert.Equal(9m, Datenbank.Skalar("SELECT rvwp_menge FROM dbo.rvwp WHERE rvwp_key_rvwp = " + retouren.First().rvwp_key_rvwp));
        }
    }
}
