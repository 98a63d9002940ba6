/*
 * Tests for purchase conditions and supplier rebates. Every test starts with Leere, seeds rows
 * through Datenbank.Fuehre, and calls a determiner, saver or service class directly. It then
 * checks the returned objects or the rows it reads back with Datenbank.Skalar. Leere resets the
 * key counters for akek and akez to 9000, so the keys created inside a test are predictable, and
 * several assertions expect 9001 for that reason. The last test calls three of the same services
 * through WCF channels on Dienste.Port instead of in process.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Server;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Shares the Datenbank collection with the other database test classes, so xUnit runs them one
    /// after another instead of in parallel against the same tables.
    /// </summary>
    [Collection("Datenbank")]
    public class EkKonditionenTests
    {
        /// <summary>
        /// Clears the condition, rebate, supplier and order tables and rewrites the key-counter
        /// rows in schl for akek and akez to 9000, so keys created later in a test start from a
        /// known value.
        /// </summary>
        private static void Leere()
        {
            // The schl rows are deleted before the insert, so the reset also works when an earlier
            // test has advanced the counters.
            Datenbank.Fuehre("DELETE FROM dbo.akek; DELETE FROM dbo.akez; DELETE FROM dbo.kond; DELETE FROM dbo.rabk; DELETE FROM dbo.lief; DELETE FROM dbo.bkop; DELETE FROM dbo.bpag; " +
                             "DELETE FROM dbo.schl WHERE schl_tabelle IN ('akek','akez'); INSERT INTO dbo.schl VALUES (1, 'akek', 9000), (1, 'akez', 9000)");
        }

        [Fact]
        public void DerLieferantDerLetztenBestellungDesArtikels()
        {
            Leere();
            // Article 11 appears in order 5000 (supplier 7) and order 5001 (supplier 8); order
            // 5002, also for supplier 7, only holds article 12.
            Datenbank.Fuehre(@"INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_lief, lief_kurz) VALUES (1, 7, 70, 'Sieben'), (1, 8, 80, 'Acht');
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief) VALUES (1, 5000, 7), (1, 5001, 8), (1, 5002, 7);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref) VALUES
                  (1, 5000, 1, 11, 1, 1, 1), (1, 5001, 1, 11, 1, 1, 1), (1, 5002, 1, 12, 1, 1, 1)");
            var ermittler = new ErmittlerLieferantFuerDispoKonditionen();
            // The expected 'Acht' is supplier 8 from order 5001, the highest order number that
            // contains article 11; order 5002 does not count because it is for article 12.
            Assert.Equal("Acht", ermittler.ErmittleLieferantFuer(Datenbank.Parameter, 11).lief_kurz);
            // An article with no order position yields null rather than an empty supplier.
            Assert.Null(ermittler.ErmittleLieferantFuer(Datenbank.Parameter, 99));
        }

        [Fact]
        public void KonditionsgruppeWirdFuerDenArtikelEingetragen()
        {
            Leere();
            // Supplier 7 has two active entries (rebate types 15 and 3, running numbers 1 and 2)
            // and supplier 8 has one; kond defines group 3 with 12.5 percent.
            Datenbank.Fuehre(@"INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_lfdnr, akek_rabatt, akek_aktiv) VALUES
                  (1, 1, 7, 15, 1, 0, true), (1, 2, 7, 3, 2, 10, true), (1, 3, 8, 3, 1, 50, true);
                INSERT INTO dbo.kond (kond_mandant, kond_key_kond, kond_kond, kond_rabatt) VALUES (1, 3, 'K3', 12.5)");
            var service = new LieferantenEkKonditionsImplementation();
            var ergebnis = service.HoleKonditionenFuer(Datenbank.Parameter, new KonditionFilterParameter { KeyLief = 7, KeyAgru = 11, KeyKonditionsgruppe = 3 });
            // Only supplier 7's two entries are expected back; supplier 8's row stays out of the
            // result.
            Assert.Equal(2, ergebnis.AkekListe.Count);
            // The entry of rebate type 15 is expected to carry article key 11, the group's 12.5
            // from kond where the stored row had 0, and running number 3, one above supplier 7's
            // highest existing number 2.
            var gruppe = ergebnis.AkekListe.Single(x => x.akek_key_raba == 15);
            Assert.Equal(11, gruppe.akek_key_agru);
            Assert.Equal(12.5m, gruppe.akek_rabatt);
            Assert.Equal(3, gruppe.akek_lfdnr);
        }

        [Fact]
        public void AuftragsrabattRechnetDieDisposNeu()
        {
            Leere();
            // One additive 10 percent entry is linked through akez 100 to both positions of order
            // 5000; each position has a gross purchase price of 50 and a net price of 45, which is
            // 10 percent off.
            Datenbank.Fuehre(@"INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_lfdnr, akek_rabatt, akek_aktiv, akek_additiv) VALUES
                  (1, 1, 7, 3, 1, 10, true, true);
                INSERT INTO dbo.akez VALUES (1, 100, 1);
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief) VALUES (1, 5000, 7);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref, bpag_menge, bpag_ek_brutto, bpag_ek, bpag_key_akez) VALUES
                  (1, 5000, 1, 11, 1, 1, 1, 2, 50, 45, 100), (1, 5000, 1, 11, 1, 1, 2, 3, 50, 45, 100)");
            var service = new LieferantenEkKonditionsImplementation();
            // AuftragsrabatteGeaendert marks the order rebate as changed; the test then expects
            // the positions of order 5000 to be recalculated.
            var filter = new KonditionFilterParameter { KeyLief = 7, KeyAgru = 11, BestellNr = 5000, AuftragsrabatteGeaendert = true };
            var ergebnis = service.SpeichereKonditionen(Datenbank.Parameter, filter,
                new ErweiterteZusatzrabatte { Auftragsrabatt = 5, SummierungsArtAuftrag = RabattSummierungsArt.Summierung });
            Assert.NotNull(ergebnis);
            // The order rebate is expected back as an entry of rebate type 1 with 5 percent, bound
            // to order 5000.
            Assert.Contains(ergebnis.AkekListe, x => x.akek_key_raba == 1 && x.akek_rabatt == 5 && x.akek_bestnr == 5000);
            // Summing 10 and 5 gives 15 percent off the gross 50, so 50 × 0.85 = 42.50 is the
            // expected new net price. Both positions move to assignment key 9001, the first key
            // after the reset counter value 9000.
            Assert.Equal(2L, Datenbank.Skalar("SELECT count(*) FROM dbo.bpag WHERE bpag_ek = 42.50 AND bpag_key_akez = 9001"));
            // Two akez rows are expected under the new assignment key 9001.
            Assert.Equal(2L, Datenbank.Skalar("SELECT count(*) FROM dbo.akez WHERE akez_key_akez = 9001"));
        }

        [Fact]
        public void KonditionenSpeichererLegtKonditionenUndZuordnungAn()
        {
            Leere();
            var speicherer = new KonditionenSpeicherer();
            // A single new entry with Status Neu and no key of its own; the saver is expected to
            // take the key from the counter.
            var fehler = speicherer.SpeichereKonditionen(Datenbank.Parameter, new List<Akek>
            {
                new Akek { akek_key_lief = 7, akek_key_raba = 3, akek_rabatt = 4, akek_aktiv = true, Status = ElementStatus.Neu }
            });
            Assert.False(fehler.HatFehler());
            // The inserted key is reported as a string; 9001 follows the counter value 9000 set by
            // Leere.
            Assert.Equal("9001", fehler.EingefuegterSchluessel);
            var akek = new AkekImplementation().HoleFuerZuordnungen(Datenbank.Parameter, new List<int> { 9001 });
            Assert.Equal(9001, akek.Single().akek_key_akek);
            // KeyAkez is expected to list 9001, which comes from the akez counter that Leere also
            // reset to 9000.
            Assert.Equal(new List<int> { 9001 }, akek.Single().KeyAkez);
        }

        [Fact]
        public void LieferantenrabattAdditivUndKette()
        {
            Leere();
            // Supplier 7 gets three rebates: an additive 10 at position 1, a chained 5 at position
            // 2, and an inactive additive 50 at position 3 that must not count.
            Datenbank.Fuehre(@"INSERT INTO dbo.rabk VALUES (1, 'L', 7, 0);
                INSERT INTO dbo.rabf (rabf_mandant, rabf_typ, rabf_key_rabk, rabf_key_aaus, rabf_posnr, rabf_bez, rabf_rabatt, rabf_aktiv, rabf_additiv) VALUES
                  (1, 'L', 7, 0, 2, 'Kette', 5, true, false), (1, 'L', 7, 0, 1, 'Add', 10, true, true), (1, 'L', 7, 0, 3, 'Aus', 50, false, true)");
            var ermittler = new LieferantenRabattErmittler();
            // The additive 10 comes off first and the chained 5 is then taken off the remaining
            // 90: 10 + 90 × 0.05 = 10 + 4.5 = 14.5. The inactive 50 is left out.
            Assert.Equal(14.5m, ermittler.ErmittleRabattFuer(Datenbank.Parameter, 7));
            var liste = ermittler.ErmittleRabattListeFuer(Datenbank.Parameter, 7);
            // The list holds only the two active rebates, and its total matches the result of the
            // single-value call.
            Assert.Equal(2, liste.RabattListe.Count);
            Assert.Equal(14.5m, liste.GesamtRabatt);
            // A supplier without a rebate header yields 0 instead of null or an error.
            Assert.Equal(0m, ermittler.ErmittleRabattFuer(Datenbank.Parameter, 8));
        }

        [Fact]
        public void LieferantenrabatteWerdenErsetztUndGeloescht()
        {
            Leere();
            var speicherer = new LieferantenRabatteSpeicherer();
            // Saves two rebates for supplier 7 without position numbers and without any header row
            // seeded beforehand.
            var fehler = speicherer.SpeichereRabatte(Datenbank.Parameter, 7, new List<Rabf>
            {
                new Rabf { rabf_rabatt = 3, rabf_aktiv = true, rabf_additiv = true, rabf_bez = "A" },
                new Rabf { rabf_rabatt = 2, rabf_aktiv = true, rabf_bez = "B" }
            });
            Assert.False(fehler.HatFehler(), fehler.ToString());
            Assert.Equal(2L, Datenbank.Skalar("SELECT count(*) FROM dbo.rabf WHERE rabf_typ = 'L' AND rabf_key_rabk = 7"));
            // The second save runs inside an explicit transaction. InitialisiereDbzugriff hands
            // the session's db access to the saver before the call, and the lambda returns the
            // save's error result.
            new DbSession(DatenzugriffFabrik.ErzeugeDbZugriff).FuehreInTransaktionAus(db =>
            {
                speicherer.InitialisiereDbzugriff(db);
                return speicherer.SpeichereRabatte(Datenbank.Parameter, 7, new List<Rabf> { new Rabf { rabf_rabatt = 7, rabf_aktiv = true } });
            });
            // Saving a one-element list replaces both earlier rows, leaving the new 7 percent as
            // position 1.
            Assert.Equal(7m, Datenbank.Skalar("SELECT rabf_rabatt FROM dbo.rabf WHERE rabf_key_rabk = 7 AND rabf_posnr = 1"));
            Assert.Equal(1L, Datenbank.Skalar("SELECT count(*) FROM dbo.rabf WHERE rabf_key_rabk = 7"));
            var ohne = new LieferantenRabatteSpeicherer();
            // A fresh saver given an empty list is expected to remove both the rabf rows and the
            // rabk header of supplier 7.
            ohne.SpeichereRabatte(Datenbank.Parameter, 7, new List<Rabf>());
            Assert.Equal(0L, Datenbank.Skalar("SELECT count(*) FROM dbo.rabk WHERE rabk_key_rabk = 7"));
            Assert.Equal(0L, Datenbank.Skalar("SELECT count(*) FROM dbo.rabf WHERE rabf_key_rabk = 7"));
        }

        [Fact]
        public void LieferantenrabattWirdAufDenArtikelUebernommen()
        {
            Leere();
            // Supplier 7 of type 'L' with rabk_key_aaus 0 has one quantity rebate of 2 from
            // quantity 10 and one rebate of 5.
            Datenbank.Fuehre(@"INSERT INTO dbo.rabk VALUES (1, 'L', 7, 0);
                INSERT INTO dbo.rabm (rabm_mandant, rabm_typ, rabm_key_rabk, rabm_key_aaus, rabm_posnr, rabm_abmenge, rabm_rabatt) VALUES (1, 'L', 7, 0, 1, 10, 2);
                INSERT INTO dbo.rabf (rabf_mandant, rabf_typ, rabf_key_rabk, rabf_key_aaus, rabf_posnr, rabf_rabatt) VALUES (1, 'L', 7, 0, 1, 5)");
            // Copies supplier 7's rebates to article 11 with aaus key 1.
            var fehler = new LieferantenRabattUebernehmer().UebernehmeLieferantenRabatt(Datenbank.Parameter, 7, 11, 1);
            Assert.False(fehler.HatFehler(), fehler.ToString());
            // The copy is expected as rows of type 'A', keyed by article 11 and aaus key 1, that
            // keep the values 2 and 5.
            Assert.Equal(1L, Datenbank.Skalar("SELECT count(*) FROM dbo.rabk WHERE rabk_typ = 'A' AND rabk_key_rabk = 11 AND rabk_key_aaus = 1"));
            Assert.Equal(2m, Datenbank.Skalar("SELECT rabm_rabatt FROM dbo.rabm WHERE rabm_typ = 'A' AND rabm_key_rabk = 11"));
            Assert.Equal(5m, Datenbank.Skalar("SELECT rabf_rabatt FROM dbo.rabf WHERE rabf_typ = 'A' AND rabf_key_rabk = 11"));
        }

        [Fact]
        public void DieDiensteLaufenUeberWcf()
        {
            Leere();
            Datenbank.Fuehre(@"INSERT INTO dbo.rabk VALUES (1, 'L', 7, 0);
                INSERT INTO dbo.rabf (rabf_mandant, rabf_typ, rabf_key_rabk, rabf_key_aaus, rabf_posnr, rabf_rabatt, rabf_additiv) VALUES (1, 'L', 7, 0, 1, 10, true);
                INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_lfdnr, akek_rabatt) VALUES (1, 2, 7, 3, 1, 10);
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 7, 'Sieben');
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief) VALUES (1, 5000, 7);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref) VALUES (1, 5000, 1, 11, 1, 1, 1)");
            // Each endpoint is the loopback host at Dienste.Port, with the implementation class
            // name as the path and a plain BasicHttpBinding.
            var port = Dienste.Port;
            var binding = new BasicHttpBinding();
            var rabatt = new ChannelFactory<ILieferantenRabattErmittlerService>(binding, "http://127.0.0.1:" + port + "/LieferantenRabattErmittler").CreateChannel();
            // The single additive 10 percent rebate gives 10 over the wire, the same as in
            // process.
            Assert.Equal(10m, rabatt.ErmittleRabattFuer(Datenbank.Parameter, 7));
            Assert.Single(rabatt.ErmittleRabattListeFuer(Datenbank.Parameter, 7).RabattListe);
            var ek = new ChannelFactory<ILieferantenEkKonditionsService>(binding, "http://127.0.0.1:" + port + "/LieferantenEkKonditionsImplementation").CreateChannel();
            // The akek row is inserted without akek_aktiv, and the test still expects it as the
            // only entry for supplier 7.
            Assert.Single(ek.HoleKonditionenFuer(Datenbank.Parameter, new KonditionFilterParameter { KeyLief = 7 }).AkekListe);
            var lief = new ChannelFactory<IErmittlerLieferantFuerDispoKonditionenService>(binding, "http://127.0.0.1:" + port + "/ErmittlerLieferantFuerDispoKonditionen").CreateChannel();
            // Article 11 appears only in order 5000 of supplier 7, so key 7 is expected.
            Assert.Equal(7, lief.ErmittleLieferantFuer(Datenbank.Parameter, 11).lief_key_lief);
        }
    }
}
