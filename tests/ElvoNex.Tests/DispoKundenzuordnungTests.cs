/*
 * Tests assigning customers to open dispositions and the updater for uniform delivery dates, both
 * against freshly seeded tables. OffeneDispo clears the tables involved and seeds one open order
 * with a single size row, so each test that calls it starts from the same state. A successful
 * assignment leaves rows in diku. When an order is requested, it also writes a kabt header and
 * kabp positions. The tests check the remaining free quantity, the merge into an existing open
 * order, and that failed calls leave no assignment behind.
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
    public class DispoKundenzuordnungTests
    {
        /// <summary>Offener Auftrag 700 (Lieferant 5): Artikel 100/1, Groesse 3 in Filiale 10, 5 bestellt, 1 geliefert; Preis 59,90.</summary>
        public static void OffeneDispo()
        {
            // Open quantity is 5 ordered minus 1 received = 4. Size pos_ref 3 resolves to "38"
            // through agru_gg 'D'. Of the two arvk rows, one took effect ten days ago and one
            // starts in ten days. The expected price 59.90 is the reduced price of the row already
            // in force.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.diku; DELETE FROM dbo.kabt; DELETE FROM dbo.kabp;
                DELETE FROM dbo.fili; DELETE FROM dbo.agru; DELETE FROM dbo.grps; DELETE FROM dbo.arvk;
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr, bkop_statuswe) VALUES (1, 700, 5, 'A700', 0);
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 700, 1, 100, 1);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge)
                    VALUES (1, 700, 1, 10, 3, 100, 1, 5, 1);
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 1, 'Nord');
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_bez, agru_gg) VALUES (1, 100, 'ANR100', 'Pumps', 'D');
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'D', 3, '38');
                INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab, arvk_vk_soll, arvk_vk_redu)
                    VALUES (1, 100, 1, 3, 0, CURRENT_DATE - 10, 79.9, 59.9), (1, 100, 1, 3, 0, CURRENT_DATE + 10, 99.9, 0);");
        }

        private static KundeEinerDispoZuordnenUebergabeParameter _Parameter(KundeEinerDispoZuordnenPosition position, int menge, bool erstellen, bool offen)
        {
            // Builds a request with one position for customer 77. The two flags choose between
            // creating a new customer order and booking into an existing open one.
            return new KundeEinerDispoZuordnenUebergabeParameter
            {
                Positionen = new List<KundeEinerDispoZuordnenPosition> { position }, Kunde = new KundSuche { kund_key_kund = 77, adre_ansart = 1 },
                Menge = menge, Bemerkung = "Frau Meier", AuftragErstellen = erstellen, InOffenenAuftragBuchen = offen
            };
        }

        [Fact]
        public void OffeneDispoEinemKundenZuordnenUndKundenauftragErstellen()
        {
            OffeneDispo();
            var service = new KundeEinerDispoZuordnenImplementation();
            // Single works because the seed yields exactly one unassigned position.
            var position = service.LadeOffeneDisposOhneKundenzuordnung(Datenbank.Parameter, 100, 1).Single();
            Assert.Equal(4, position.Menge);
            Assert.Equal("38", position.Groesse);

            // Assigns 3 of the 4 free pieces and asks for a new customer order.
            var ergebnis = service.UebernehmeZuordnungen(Datenbank.Parameter, _Parameter(position, 3, true, false));

            Assert.True(ergebnis.Erfolgreich(), ergebnis.Fehler?.ToString());
            // 4 − 3 = 1 piece stays unassigned.
            Assert.Equal(1, service.LadeOffeneDisposOhneKundenzuordnung(Datenbank.Parameter, 100, 1).Single().Menge);
            var mit = service.LadeOffeneDisposMitKundenzuordnung(Datenbank.Parameter, 100, 1).Single();
            Assert.Equal(1, mit.Menge);
            Assert.Equal(77, mit.Kundenzuordnung.Single().diku_key_kund);
            // The new order header for customer 77 is expected to carry bonart 51.
            Assert.Equal(51L, Convert.ToInt64(Datenbank.Skalar("SELECT kabt_bonart FROM dbo.kabt WHERE kabt_key_kund = 77 AND kabt_status = 0")));
            // The new position is expected to hold quantity 3, the reduced price, size 38 and the
            // remark from the request.
            Assert.Equal("3|59.90|38|Frau Meier", Datenbank.Skalar("SELECT kabp_menge || '|' || kabp_vk_akt || '|' || kabp_groesse || '|' || kabp_memo1 FROM dbo.kabp WHERE kabp_posart = 51"));

            // in den offenen Kundenauftrag: hoechstens die freie Menge (1 statt 5), zweite Position desselben Bons
            position.Menge = 1;
            // The request asks for 5 while the position offers 1.
            Assert.True(service.UebernehmeZuordnungen(Datenbank.Parameter, _Parameter(position, 5, false, true)).Erfolgreich());
            // One distinct bon number and a highest position of 2 show that the second booking
            // joined the bon created above instead of opening a new one.
            Assert.Equal("1|2", Datenbank.Skalar("SELECT COUNT(DISTINCT kabp_bonnr) || '|' || MAX(kabp_bonpos) FROM dbo.kabp"));
            // 3 from the first call plus 1 from the second makes 4, the whole open quantity.
            Assert.Equal(4L, Convert.ToInt64(Datenbank.Skalar("SELECT SUM(diku_menge) FROM dbo.diku")));
            // After both bookings nothing is left to assign.
            Assert.Empty(service.LadeOffeneDisposOhneKundenzuordnung(Datenbank.Parameter, 100, 1));
        }

        [Fact]
        public void ZuordnungOhneMengeKundeOderOffenenAuftragWirdNichtGespeichert()
        {
            OffeneDispo();
            var service = new KundeEinerDispoZuordnenImplementation();
            var position = service.LadeOffeneDisposOhneKundenzuordnung(Datenbank.Parameter, 100, 1).Single();

            // A quantity of 0 is rejected.
            Assert.False(service.UebernehmeZuordnungen(Datenbank.Parameter, _Parameter(position, 0, true, false)).Erfolgreich());
            var ohneKunde = _Parameter(position, 2, true, false);
            ohneKunde.Kunde = null;
            // A request without a customer is rejected.
            Assert.False(service.UebernehmeZuordnungen(Datenbank.Parameter, ohneKunde).Erfolgreich());
            // nur in einen offenen Auftrag buchen, aber der Kunde hat keinen: die Zuordnung wird mit zurueckgenommen
            Assert.False(service.UebernehmeZuordnungen(Datenbank.Parameter, _Parameter(position, 2, false, true)).Erfolgreich());
            // None of the three rejected calls may leave a diku row behind.
            Assert.Equal(0L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.diku")));
            // ohne Auftrag: nur die Zuordnung
            Assert.True(service.UebernehmeZuordnungen(Datenbank.Parameter, _Parameter(position, 2, false, false)).Erfolgreich());
            // One diku row and no kabt header.
            Assert.Equal("1|0", Datenbank.Skalar("SELECT (SELECT COUNT(*) FROM dbo.diku) || '|' || (SELECT COUNT(*) FROM dbo.kabt)"));
        }

        [Fact]
        public void EinheitlicherLieferterminFuerKonfigurierteLieferanten()
        {
            // Supplier 5 is configured for a uniform date and supplier 6 is not. Orders 700, 701
            // and 703 belong to 5, 702 to 6. 703 differs from 700 only in bkop_statuswe 1. 701 has
            // a single position with no date.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.lein;
                INSERT INTO dbo.lein (lein_key_lief, lein_einheitlicher_liefertermin) VALUES (5, true), (6, false);
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr, bkop_statuswe)
                    VALUES (1, 700, 5, 'A700', 0), (1, 701, 5, 'A701', 0), (1, 702, 6, 'A702', 0), (1, 703, 5, 'A703', 1);
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_liefzeit)
                    VALUES (1, 700, 1, 100, 1, '2026-03-01'), (1, 700, 2, 101, 1, '2026-03-15'), (1, 701, 1, 100, 1, NULL),
                           (1, 702, 1, 100, 1, '2026-03-01'), (1, 702, 2, 101, 1, '2026-03-15'), (1, 703, 1, 100, 1, '2026-03-01'), (1, 703, 2, 101, 1, '2026-03-15')");

            var ergebnis = new EinheitlicherLieferterminAktualisierer().Aktualisiere(Datenbank.Parameter, new List<int> { 700, 701, 702, 703 });

            // Only 701 is reported, and the error text names its order number A701.
            Assert.Equal(new List<int> { 701 }, ergebnis.SchluesselListe);
            Assert.Contains("A701", ergebnis.Fehler.ToString());
            // Counts distinct dates per order. 700 is unified to one date. 702 keeps two because
            // supplier 6 is not configured, and 703 keeps two despite supplier 5, so its statuswe
            // 1 excludes it.
            Assert.Equal("700:1|702:2|703:2", Datenbank.Skalar("SELECT string_agg(bpar_bestnr || ':' || (SELECT COUNT(DISTINCT b.bpar_liefzeit) FROM dbo.bpar b WHERE b.bpar_bestnr = x.bpar_bestnr), '|' ORDER BY bpar_bestnr) FROM (SELECT DISTINCT bpar_bestnr FROM dbo.bpar WHERE bpar_bestnr <> 701) x"));
        }
    }
}
