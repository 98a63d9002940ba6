/*
 * Tests that saving a supplier answer to returns through RetourenUebersichtImplementation reports
 * the expected errors and leaves the expected rows in rvwp and abes. The constructor rebuilds the
 * return data before each test and replaces the ferg rows. The "Datenbank" collection makes xUnit
 * run these tests one after another with the other classes that share the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class RvwUebersichtTests
    {
        public RvwUebersichtTests()
        {
            // The instance is thrown away; only what its constructor writes to the database
            // matters here.
            new RetourenTests();
            // Replacing every ferg row means the test never sees ferg rows left behind by other
            // tests in the collection.
            Datenbank.Fuehre("DELETE FROM dbo.ferg; INSERT INTO dbo.ferg VALUES (1, 0, 'RET', 1, true), (1, 0, 'RET', 5, false)");
        }

        [Fact]
        public void DieLieferantenantwortMitBestandsbuchungBuchtDieOffenenRetourenInDenBestand()
        {
            var antwort = new RvwLieferantenAntwort
            {
                AusgewaehlteRetourenKeys = new List<int> { 1, 2 }, Gutschriftswert = 0m, Datum = new DateTime(2024, 6, 1),
                LieferantenAntwort = 2, InDenBestandBuchen = true, KeyFiliEmpfangene = 20, KundeIstBenachrichtigt = true
            };

            var ergebnis = new RetourenUebersichtImplementation().SpeichereLieferantenantwort(Datenbank.Parameter, antwort);

            // Even this call reports exactly one message, with this number; Single() fails the
            // test if there are none or several.
            Assert.Equal(FehlerNummer.PositionenDurch2TeArbeiterGebucht, ergebnis.Fehler.Fehlermeldungen.Single().Fehlernummer);
            // Keys 1 and 2 were selected, but the returned list holds only key 1.
            Assert.Equal(new[] { 1 }, ergebnis.Liste.Select(x => x.rvwp_key_rvwp));
            // Stock in branch 20 must be 3 afterwards. Convert accepts whatever numeric type the
            // scalar comes back as.
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes WHERE abes_key_fili = 20")));
            // Postgres renders a boolean as 'true', and the extra ::char keeps only 't'. The
            // expected string reads: supplier status 1, answer kind 2, customer status 1, stock
            // booked.
            Assert.Equal("1|2|1|t", Datenbank.Skalar("SELECT rvwp_status_lieferant || '|' || rvwp_antwortart || '|' || rvwp_status_kunde || '|' || rvwp_bestand_gebucht::text::char FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 1"));
            // Saving the same answer a second time returns the same message number again.
            Assert.Equal(FehlerNummer.PositionenDurch2TeArbeiterGebucht,
                new RetourenUebersichtImplementation().SpeichereLieferantenantwort(Datenbank.Parameter, antwort).Fehler.Fehlermeldungen.Single().Fehlernummer);
        }

        [Fact]
        public void DieLieferantenantwortOhneBestandErledigtNurDieRetoure()
        {
            var antwort = new RvwLieferantenAntwort { AusgewaehlteRetourenKeys = new List<int> { 3 }, Datum = new DateTime(2024, 6, 1), LieferantenAntwort = 1 };

            var ergebnis = new RetourenUebersichtImplementation().SpeichereLieferantenantwort(Datenbank.Parameter, antwort);

            Assert.False(ergebnis.Fehler.HatFehler());
            // Without the ::char cast the boolean appears as the full word 'false'. Customer
            // status is 9 here, against 1 in the test above.
            Assert.Equal("1|1|9|false", Datenbank.Skalar("SELECT rvwp_status_lieferant || '|' || rvwp_antwortart || '|' || rvwp_status_kunde || '|' || rvwp_bestand_gebucht::text FROM dbo.rvwp WHERE rvwp_mandant = 1 AND rvwp_key_rvwp = 3"));
            // abes still has exactly one row: with InDenBestandBuchen left false, no stock row is
            // added.
            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.abes")));
        }
    }
}
