/*
 * Integration tests for invoice verification run against a shared PostgreSQL database through the
 * Datenbank helper. Each test first rebuilds its rows in the goods-receipt, invoice and assignment
 * tables with raw SQL. It then calls a service, mapper or checker, and reads back either the
 * returned objects or aggregated columns via Datenbank.Skalar. Because every test deletes and
 * reinserts the same tables, the tests depend on running one after another, not in parallel.
 * LegeWareneingangAn and LegeRechnungenAn give two different starting data sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// xUnit does not run classes in the same named collection in parallel, which these tests need
    /// because they all clear and refill the same tables.
    /// </summary>
    [Collection("Datenbank")]
    public class RkTests
    {
        /// <summary>
        /// Seeds receipt 10 with two article lines: wpar 20 (article 500) with sizes wpag 30 (pos
        /// 1, quantity 2) and 31 (pos 2, quantity 3), and wpar 21 (article 600) with wpag 32. It
        /// also seeds invoice 7/1 with two positions for article 500 and existing assignments of 2
        /// to wpag 30 and 1 to wpag 31. That leaves free quantities of 0 for wpag 30 and 2 for wpag
        /// 31.
        /// </summary>
        internal static void LegeWareneingangAn()
        {
            // Deleting before inserting keeps the fixed keys from colliding with rows left by
            // earlier tests; ivok is cleared only after the receipt tables are filled.
            Datenbank.Fuehre(@"DELETE FROM dbo.wkop; DELETE FROM dbo.wpar; DELETE FROM dbo.wpag; DELETE FROM dbo.ivop; DELETE FROM dbo.wezi;
                INSERT INTO dbo.wkop VALUES (10, '2026-01-05');
                INSERT INTO dbo.wpar VALUES (20, 10, 500), (21, 10, 600);
                INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_pos_ref, wpag_menge) VALUES
                    (1, 30, 10, 20, 1, 2), (1, 31, 10, 20, 2, 3), (1, 32, 10, 21, 1, 4);
                DELETE FROM dbo.ivok; INSERT INTO dbo.ivok VALUES (7, 1, 'R1', '2026-02-01');
                INSERT INTO dbo.ivop VALUES (7, 1, 1, 500, 1, 3), (7, 1, 2, 500, 2, 1);
                INSERT INTO dbo.wezi (wezi_key_wezi, wezi_key_wpag, wezi_menge) VALUES (1, 30, 2), (2, 31, 1)");
        }

        [Fact]
        public void FreieWareneingaengeEinerRechnungspositionMitSortiment()
        {
            LegeWareneingangAn();
            // All criteria are ANDed; the SelectIn value is the list of size positions as one
            // comma-separated string.
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "ivop_key_ivod", 7),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "ivop_key_ivok", (short)1),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wpar_key_agru", 500),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.SelectIn, "wpag_pos_ref", "1, 2")
            };
            var daten = new InvWareneingangMapper().HoleAlleFuerFilter(Datenbank.Parameter, filter);
            // Only wpar 20 matches article 500, so Single holds; wpar 21 belongs to article 600.
            var we = new InvPositionsSortimentsErmittler<InvWareneingang>().TrageSortimenteEin(daten).Single();

            Assert.Equal(20, we.KeyWpar);
            Assert.Equal(new[] { 30, 31 }, we.Groessen.Select(x => x.KeyWpag));
            // Each Sortiment line has one right-aligned column per size: first the position refs 1
            // and 2, then the receipt quantities 2 and 3.
            Assert.Equal("      1      2\r\n      2      3", we.Sortiment);
            // The ribbon variant adds the free quantity per size: wpag 30 has 2 - 2 = 0, wpag 31
            // has 3 - 1 = 2.
            Assert.Equal("      1      2\r\n      2      3\r\n      0      2", we.RibbonSortiment);
        }

        [Fact]
        public void FreieWareneingaengeHoechstensSiebenMonateVorDemRechnungsdatum()
        {
            LegeWareneingangAn();
            // Adds a later receipt 11 dated 2026-01-07 for the same article, so the date limit can
            // drop receipt 10 and keep receipt 11.
            Datenbank.Fuehre(@"INSERT INTO dbo.wkop VALUES (11, '2026-01-07'); INSERT INTO dbo.wpar VALUES (22, 11, 500);
                INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_pos_ref, wpag_menge) VALUES (1, 33, 11, 22, 1, 1)");
            var service = new InvWareneingangImplementation();

            // Article key 0 is rejected before any query runs.
            Assert.Throws<ArgumentNullException>(() => service.HoleWareneingaenge(Datenbank.Parameter, 0, 7, 1, 1, "1, 2", DateTime.Today));
            // A blank size-position list is rejected the same way.
            Assert.Throws<ArgumentNullException>(() => service.HoleWareneingaenge(Datenbank.Parameter, 500, 7, 1, 1, " ", DateTime.Today));
            // DATEADD(month, +7, wkop_Eingangsdatum) >= Rechnungsdatum als Text des Hosts (de-DE "06.08.2026 00:00:00", DateStyle DMY):
            // Wareneingang 10 (5.1. + 7 Monate = 5.8.) faellt weg, 11 (7.1.) bleibt
            Assert.Equal(11, new InvZuordnungImplementation().HoleWareneingaenge(Datenbank.Parameter, 500, 7, 1, 1, "1, 2", new DateTime(2026, 8, 6)).Single().KeyWkop);
        }

        [Fact]
        public void WareneingangsPrueferVerlangtFreieMengeJeGroesse()
        {
            LegeWareneingangAn();
            var pruefer = new InvWareneingangsPruefer();
            // The receipt asks for 2 from wpag 30 and 3 from wpag 31; the seed leaves 0 free on
            // wpag 30.
            var we = new InvWareneingang { KeyWkop = 10, KeyWpar = 20, Groessen = { new InvGroesse { KeyWpag = 30, WeMenge = 2 }, new InvGroesse { KeyWpag = 31, WeMenge = 3 } } };

            var fehler = pruefer.PruefeWareneingaenge(Datenbank.Parameter, new List<InvWareneingang> { we });
            // Only wpag 30 is reported, because wpag 31 still has 2 free.
            Assert.Equal("Keine freie Menge mehr für KeyWkop 10 KeyWpar 20 KeyWpag 30.", fehler.Fehlermeldungen.Single().Fehlermeldung);

            // Removing the assignment on wpag 30 frees its full 2 units, so the same receipt
            // passes the check.
            Datenbank.Fuehre("DELETE FROM dbo.wezi WHERE wezi_key_wpag = 30");
            Assert.False(pruefer.PruefeWareneingaenge(Datenbank.Parameter, new List<InvWareneingang> { we }).HatFehler());
            // A receipt with no sizes gets its own message naming the wkop and wpar keys.
            Assert.Equal("Kein Groessen für KeyWkop 10 KeyWpar 21.",
                pruefer.PruefeWareneingaenge(Datenbank.Parameter, new List<InvWareneingang> { new InvWareneingang { KeyWkop = 10, KeyWpar = 21 } }).Fehlermeldungen.Single().Fehlermeldung);
            // An empty list yields one message and no exception.
            Assert.Equal("Keine Wareneingänge übergeben.", pruefer.PruefeWareneingaenge(Datenbank.Parameter, new List<InvWareneingang>()).Fehlermeldungen.Single().Fehlermeldung);
        }

        [Fact]
        public void WpagVerteilschluesselUndZuordnungWerdenGesetzt()
        {
            LegeWareneingangAn();
            var wpag = new WpagImplementation();

            // Sets the distribution key 9 on wpag 30 and 31 only.
            Assert.False(wpag.AktualisiereVerteilschluessel(Datenbank.Parameter, new[] { 30, 31 }, 9).HatFehler());
            Assert.False(wpag.AktualisiereZuordnungen(Datenbank.Parameter, 10, 21, new[] { 31, 32 }, 77).HatFehler());

            // PostgreSQL string_agg with COALESCE turns null keys into empty fields, so "31:9:"
            // shows that wpag 31 kept its distribution key and got no akez.
            Assert.Equal("30:9:,31:9:,32::77", Datenbank.Skalar("SELECT string_agg(wpag_key_wpag || ':' || COALESCE(wpag_key_vert::text, '') || ':' || COALESCE(wpag_key_akez::text, ''), ',' ORDER BY wpag_key_wpag) FROM dbo.wpag"));
        }
        [Fact]
        public void ZuordnungVerteiltDieOffeneMengeAufDieWareneingaengeMitAnreizpraemieNurImErweitertenModell()
        {
            // Clears option 1317 so the first run works without it, then links akez 40 to three
            // conditions: two for supplier 5 and one for supplier 6.
            Datenbank.Fuehre(@"DELETE FROM dbo.opti WHERE opti_option = 1317; DELETE FROM dbo.akek; DELETE FROM dbo.akez;
                INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_lfdnr, akek_rabatt, akek_additiv, akek_datum_von) VALUES
                    (1, 1, 5, 1, 1, 10, false, '2026-01-01'), (1, 2, 5, 11, 2, 5, false, '2026-01-01'), (1, 3, 6, 11, 3, 50, false, '2026-01-01');
                INSERT INTO dbo.akez (akez_mandant, akez_key_akez, akez_key_akek) VALUES (1, 40, 1), (1, 40, 2), (1, 40, 3)");
            Func<int, InvWareneingang> we = wpar => new InvWareneingang { KeyWkop = 10, KeyWpar = wpar, KeyLief = 5, Wareneingangsdatum = new DateTime(2026, 1, 5),
                Groessen = { new InvGroesse { KeyWpag = wpar + 10, PosRef = 1, WeMenge = wpar == 20 ? 2 : 4, KeyAkez = 40, EkBruttoWe = 100, EkNettoWe = 80 } } };
            // One invoice size with 3 units still open, which the receipts must cover.
            var position = new InvRechnungsposition { KeyIvod = 7, KeyIvok = 1, RechnungsNr = "R1", Groessen = { new InvGroesse { PosRef = 1, Offen = 3, KeyIvop = 1 } } };
            var ersteller = new InvZuordnungsErsteller();

            var wezis = ersteller.ErstelleZuordnungen(Datenbank.Parameter, position, new List<InvWareneingang> { we(20), we(21) });
            // Open 3 is split in list order: 2 from wpag 30 fills it, the remaining 1 comes from
            // wpag 31, and with no option row every bonus amount is 0.
            Assert.Equal(new[] { "30:2:0", "31:1:0" }, wezis.Select(x => x.wezi_key_wpag + ":" + x.wezi_menge + ":" + x.wezi_anreizpraemie_betrag));

            // Setting option 1317 to '2' is what makes the same call return a non-zero bonus.
            Datenbank.Fuehre("INSERT INTO dbo.opti (opti_mandant, opti_option, opti_userid, opti_wert) VALUES (1, 1317, '', '2')");
            wezis = ersteller.ErstelleZuordnungen(Datenbank.Parameter, position, new List<InvWareneingang> { we(20) });
            // Expected bonus for the 2 units taken from wpag 30 under the akez 40 conditions.
            Assert.Equal(4.5m, wezis.Single().wezi_anreizpraemie_betrag);
            // The supplier invoice number is copied from the position onto each assignment.
            Assert.Equal("R1", wezis.Single().wezi_rechnungsnr_lief);

            // An empty receipt list returns no assignments and leaves the reason in the Fehler
            // collection of the creator.
            Assert.Empty(ersteller.ErstelleZuordnungen(Datenbank.Parameter, position, new List<InvWareneingang>()));
            Assert.Equal("Keine Wareneingänge übergeben.", ersteller.Fehler.Fehlermeldungen.Single().Fehlermeldung);
        }
        [Fact]
        public void ZuordnungenWerdenJePositionOderFuerDieGanzeRechnungAufgehoben()
        {
            // Assignments 1 to 3 belong to invoice 7/1, assignment 4 to invoice 8/1, so the second
            // removal can show it stays within one invoice.
            Datenbank.Fuehre(@"DELETE FROM dbo.wezi; INSERT INTO dbo.wezi (wezi_mandant, wezi_key_wezi, wezi_key_ivod, wezi_key_ivok, wezi_key_wpag, wezi_menge) VALUES
                (1, 1, 7, 1, 30, 1), (1, 2, 7, 1, 31, 1), (1, 3, 7, 1, 32, 1), (1, 4, 8, 1, 30, 1)");
            var aufheber = new InvZuordnungsAufheber();
            // The position carries only wezi 1 and 3, so removal by position touches just those
            // two rows.
            var position = new InvRechnungsposition { KeyIvod = 7, KeyIvok = 1, Groessen = { new InvGroesse { KeyWezi = 1 }, new InvGroesse { KeyWezi = 3 } } };

            Assert.False(aufheber.HebeZuordnungenAuf(Datenbank.Parameter, new List<InvRechnungsposition> { position }, new InvRechnungsBuchungsParameter()).HatFehler());
            Assert.Equal("2,4", Datenbank.Skalar("SELECT string_agg(wezi_key_wezi::text, ',' ORDER BY wezi_key_wezi) FROM dbo.wezi"));

            // Removal by header deletes every remaining assignment of invoice 7/1 (here wezi 2)
            // and leaves wezi 4 of invoice 8.
            Assert.False(aufheber.HebeZuordnungenAuf(Datenbank.Parameter, new List<InvRechnungskopf> { new InvRechnungskopf { IvokKeyIvod = 7, IvokKeyIvok = 1 } }, new InvRechnungsBuchungsParameter()).HatFehler());
            Assert.Equal("4", Datenbank.Skalar("SELECT string_agg(wezi_key_wezi::text, ',') FROM dbo.wezi"));

            // An empty header list is reported as an error, not ignored.
            Assert.True(aufheber.HebeZuordnungenAuf(Datenbank.Parameter, new List<InvRechnungskopf>(), new InvRechnungsBuchungsParameter()).HatFehler());
            // A null booking parameter throws even when the list is empty.
            Assert.Throws<ArgumentNullException>(() => aufheber.HebeZuordnungenAuf(Datenbank.Parameter, new List<InvRechnungskopf>(), null));
        }
        /// <summary>
        /// The same criteria as the first test but without the size-position restriction, so every
        /// free receipt size of article 500 for invoice 7/1 is returned.
        /// </summary>
        private static List<Filterkriterium> _FilterFreieWareneingaenge()
        {
            return new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "ivop_key_ivod", 7),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "ivop_key_ivok", (short)1),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wpar_key_agru", 500)
            };
        }

        [Fact]
        public void PositionenEinerRechnungMitIhrenZugeordnetenWareneingaengen()
        {
            LegeWareneingangAn();
            // One assignment of 2 units from wpag 30 to invoice position 1 replaces the seed
            // assignments.
            Datenbank.Fuehre(@"DELETE FROM dbo.wezi; INSERT INTO dbo.wezi (wezi_mandant, wezi_key_wezi, wezi_key_ivod, wezi_key_ivok, wezi_key_ivop, wezi_key_wkop, wezi_key_wpar, wezi_key_wpag, wezi_menge)
                VALUES (1, 1, 7, 1, 1, 10, 20, 30, 2)");
            var service = new InvZuordnungImplementation();

            var ergebnis = service.HolePositionenUndWareneingangFuer(Datenbank.Parameter, 7, 1, null);
            var position = ergebnis.Rechnungspositionen.Single();
            Assert.Equal("R1", position.RechnungsNr);
            // Position 1 has 3 on the invoice and 2 assigned, so Offen is 1 and it carries wezi 1;
            // position 2 is unassigned with Offen 1 and KeyWezi 0.
            Assert.Equal(new[] { "1:1:1", "2:1:0" }, position.Groessen.Select(x => x.KeyIvop + ":" + x.Offen + ":" + x.KeyWezi));
            // Lines are position refs, invoice quantities and open quantities, per size.
            Assert.Equal("      1      2\r\n      3      1\r\n      1      1", position.RibbonSortiment);
            Assert.Equal(30, ergebnis.Wareneingang.Single().Groessen.Single().KeyWpag);

            // The string argument "2" narrows the result to the size with KeyIvop 2.
            Assert.Equal(2, service.HolePositionenUndWareneingangFuer(Datenbank.Parameter, 7, 1, "2").Rechnungspositionen.Single().Groessen.Single().KeyIvop);
            // Assigned receipts are found only for the article of the assignment, 500, and none
            // for 600.
            Assert.Single(service.HoleZugeordneteWareneingaenge(Datenbank.Parameter, 7, 1, 500));
            Assert.Empty(service.HoleZugeordneteWareneingaenge(Datenbank.Parameter, 7, 1, 600));
        }

        [Fact]
        public void ZuordnenSpeichertWeziUndStatusUndAufhebenGibtDieMengeFrei()
        {
            LegeWareneingangAn();
            // Clearing the wezi rows in schl as well as the assignments lets new assignment keys
            // be handed out again from the start.
            Datenbank.Fuehre("DELETE FROM dbo.wezi; DELETE FROM dbo.schl WHERE schl_tabelle = 'wezi'");
            var service = new InvZuordnungImplementation();
            // Combines the invoice positions with all free receipt sizes of article 500 into one
            // request.
            var zuordnung = new InvPositionenUndWareneingang
            {
                Rechnungspositionen = service.HolePositionenUndWareneingangFuer(Datenbank.Parameter, 7, 1, null).Rechnungspositionen,
                Wareneingang = new InvWareneingangMapper().HoleAlleFuerFilter(Datenbank.Parameter, _FilterFreieWareneingaenge())
            };

            Assert.False(service.OrdneWareneingaengeZu(Datenbank.Parameter, zuordnung).HatFehler());
            // With all assignments gone, wpag 30 has 2 free and 31 has 3: position 1 (3 units)
            // gets only the 2 from wpag 30, and position 2 (1 unit) gets 1 from wpag 31.
            Assert.Equal("1:30:2,2:31:1", Datenbank.Skalar("SELECT string_agg(wezi_key_ivop || ':' || wezi_key_wpag || ':' || wezi_menge, ',' ORDER BY wezi_key_ivop) FROM dbo.wezi"));
            // Position 1, covered 2 of 3, gets status 1; position 2, fully covered, gets 2; the
            // header gets 1.
            Assert.Equal("1,2/1", Datenbank.Skalar("SELECT string_agg(ivop_status::text, ',' ORDER BY ivop_key_ivop) || '/' || (SELECT ivok_status FROM dbo.ivok) FROM dbo.ivop"));

            // wpag 30 ist nun ganz zugeordnet
            Assert.True(service.OrdneWareneingaengeZu(Datenbank.Parameter, zuordnung).HatFehler());

            // Removal through the assignment service resets the statuses as well as deleting the
            // rows.
            Assert.False(new InvWareneingangsZuordnungImplementation().HebeZuordnungenAufFuerRechnungskopf(Datenbank.Parameter,
                new List<InvRechnungskopf> { new InvRechnungskopf { IvokKeyIvod = 7, IvokKeyIvok = 1 } }, new InvRechnungsBuchungsParameter()).HatFehler());
            // COUNT(*) comes back as a long, hence 0L.
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.wezi"));
            Assert.Equal("0,0/0", Datenbank.Skalar("SELECT string_agg(ivop_status::text, ',' ORDER BY ivop_key_ivop) || '/' || (SELECT ivok_status FROM dbo.ivok) FROM dbo.ivop"));
        }

        /// <summary>
        /// Seeds invoice R1 (supplier ILN, amount 180, discount 10, one position of 3 at 60) and
        /// invoice R2 (no ILN, already done). Each position has an EAN listed in aean, which maps
        /// it to article 500 with a variant and size. It also seeds receipts 10 (2026-01-05) and 11
        /// (2026-01-20) for supplier 5, with 2 and 5 units of size position 2.
        /// </summary>
        static void LegeRechnungenAn()
        {
            // Deletes are limited to the article, suppliers and option used here, so other rows in
            // agru, aaus, aean, lief and opti are kept.
            Datenbank.Fuehre(@"DELETE FROM dbo.ivok; DELETE FROM dbo.ivop; DELETE FROM dbo.wezi; DELETE FROM dbo.wkop; DELETE FROM dbo.wpar; DELETE FROM dbo.wpag;
                DELETE FROM dbo.agru WHERE agru_key_agru = 500; DELETE FROM dbo.aaus WHERE aaus_key_agru = 500; DELETE FROM dbo.aean WHERE aean_key_agru = 500;
                DELETE FROM dbo.lief WHERE lief_key_lief IN (5, 6); DELETE FROM dbo.rabk; DELETE FROM dbo.opti WHERE opti_option = 1317;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_libez, agru_key_saison, agru_key_lief) VALUES (1, 500, 'Runner', 3, 6);
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_ordernr) VALUES (1, 500, 1, 'AB-12'), (1, 500, 2, 'XY-1');
                INSERT INTO dbo.aean (aean_mandant, aean_key_agru, aean_key_aaus, aean_pos_ref, aean_ean13) VALUES (1, 500, 1, 2, '4000000000017'), (1, 500, 2, 1, '4000000000024');
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_ilnummer) VALUES (1, 5, '4300000000005');
                INSERT INTO dbo.ivok (ivok_key_ivod, ivok_key_ivok, ivok_rechnungsnr, ivok_rechnungsdatum, ivok_iln_lief, ivok_betrag, ivok_rabatt) VALUES
                    (7, 1, 'R1', '2026-02-01', '4300000000005', 180, 10), (7, 2, 'R2', '2026-03-01', NULL, 50, 0);
                UPDATE dbo.ivok SET ivok_erledigt = true WHERE ivok_key_ivok = 2;
                INSERT INTO dbo.ivop (ivop_key_ivod, ivop_key_ivok, ivop_key_ivop, ivop_ean, ivop_menge, ivop_ek_brutto) VALUES (7, 1, 1, '4000000000017', 3, 60), (7, 2, 1, '4000000000024', 1, 50);
                INSERT INTO dbo.wkop VALUES (10, '2026-01-05', 5), (11, '2026-01-20', 5);
                INSERT INTO dbo.wpar VALUES (20, 10, 500), (21, 11, 500);
                INSERT INTO dbo.wpag (wpag_mandant, wpag_key_wpag, wpag_key_wkop, wpag_key_wpar, wpag_pos_ref, wpag_menge) VALUES (1, 30, 10, 20, 2, 2), (1, 31, 11, 21, 2, 5)");
        }

        /// <summary>
        /// Header template for invoice 7 with supplier 5 and R1's date, amount and discount; only
        /// the invoice key differs between calls.
        /// </summary>
        static InvRechnungskopf Kopf(short keyIvok)
        {
            // Every header built here carries R1's number and amount, even for key 2.
            return new InvRechnungskopf { IvokKeyIvod = 7, IvokKeyIvok = keyIvok, IvokKeyLief = 5, Rechnungsdatum = new DateTime(2026, 2, 1), RechnungsBetrag = 180, Rabatt = 10, Rechnungsnummer = "R1" };
        }

        [Fact]
        public void PruefenTraegtArtikelUndLieferantEinUndOrdnetWareneingaengeZu()
        {
            LegeRechnungenAn();
            var service = new InvRechnungskopfImplementation();

            Assert.False(service.Pruefe(Datenbank.Parameter, new[] { Kopf(1) }).HatFehler());

            // The EAN of R1's position resolves through aean to article 500, variant 1 and size
            // position 2.
            Assert.Equal("500/1/2", Datenbank.Skalar("SELECT ivop_key_agru || '/' || ivop_key_aaus || '/' || ivop_pos_ref FROM dbo.ivop WHERE ivop_key_ivok = 1"));
            // R1 gets supplier 5 through its ILN; R2 has no ILN and gets 6, the supplier of
            // article 500.
            Assert.Equal("5,6", Datenbank.Skalar("SELECT string_agg(ivok_key_lief::text, ',' ORDER BY ivok_key_ivok) FROM dbo.ivok"));
            // aelterer Wareneingang zuerst: 2 aus wpag 30, 1 aus wpag 31; die Rechnung ist ganz zugeordnet
            Assert.Equal("30:2,31:1", Datenbank.Skalar("SELECT string_agg(wezi_key_wpag || ':' || wezi_menge, ',' ORDER BY wezi_key_wpag) FROM dbo.wezi"));
            // Full coverage of the 3 units gives status 2 in the header.
            Assert.Equal((short)2, Datenbank.Skalar("SELECT ivok_status FROM dbo.ivok WHERE ivok_key_ivok = 1"));
            Assert.Throws<ArgumentNullException>(() => service.Pruefe(Datenbank.Parameter, null));
        }

        [Fact]
        public void RechnungenWerdenNachDerAuswahlGesucht()
        {
            LegeRechnungenAn();
            var service = new InvRechnungskopfImplementation();
            // Runs the check first so R1 has its supplier and assignments, which the filters below
            // rely on.
            service.Pruefe(Datenbank.Parameter, new[] { Kopf(1) });
            Func<InvFilterParameter, string> suche = f => string.Join(",", service.HoleAlleFuerFilterSuchParameter(Datenbank.Parameter, f).Select(x => x.Rechnungsnummer));

            // ueber WCF: die ganz zugeordnete Rechnung kommt mit ihrem Status 2
            var r1 = Dienste.Kanal<IInvRechnungskopfService>("InvRechnungskopfImplementation").HoleAlleFuerFilterSuchParameter(Datenbank.Parameter, new InvFilterParameter { KeyLief = 5 }).Single();
            // Values are compared as one boxed array, so the types must match exactly: short for
            // the invoice key and decimal for amounts.
            Assert.Equal(new object[] { 7, (short)1, 5, 180m, 10m, false, Rechnungsstatus.Gebucht },
                new object[] { r1.IvokKeyIvod, r1.IvokKeyIvok, r1.IvokKeyLief, r1.RechnungsBetrag, r1.Rabatt, r1.Erledigt, r1.Rechnungsstatus });
            // Without InclErledigte the done invoice R2 is left out.
            Assert.Equal("R1", suche(new InvFilterParameter()));
            // Model "Run" matches the article name 'Runner'; both invoices pass season 3 and
            // article 500 once done invoices are included.
            Assert.Equal("R1,R2", suche(new InvFilterParameter { InclErledigte = true, Modell = "Run", KeySaison = 3, KeyAgru = 500 }));
            // "AB12" finds order number 'AB-12' of variant 1, which only R1's position uses; R2
            // uses variant 2.
            Assert.Equal("R1", suche(new InvFilterParameter { InclErledigte = true, Bestellnummer = "AB12" }));
            // Von/Bis gilt fuer Rechnungs- oder Wareneingangsdatum
            Assert.Equal("R1", suche(new InvFilterParameter { InclErledigte = true, Von = new DateTime(2026, 1, 10), Bis = new DateTime(2026, 1, 20) }));
            // An explicit criterion on the invoice number returns R2 even though InclErledigte is
            // not set.
            Assert.Equal("R2", suche(new InvFilterParameter { Filter = new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "ivok_rechnungsnr", "R2") } }));
            // A null filter throws instead of returning all invoices.
            Assert.Throws<ArgumentNullException>(() => service.HoleAlleFuerFilterSuchParameter(Datenbank.Parameter, null));
        }

        [Fact]
        public void RechnungenWerdenErledigtUndZurueckgesetzt()
        {
            LegeRechnungenAn();
            var service = new InvRechnungskopfImplementation();

            // Marks R1 as done; both R1 and R2 start in the states set by LegeRechnungenAn.
            Assert.False(service.SetzeAufErledigt(Datenbank.Parameter, new[] { Kopf(1) }).HatFehler());
            Assert.Equal(true, Datenbank.Skalar("SELECT ivok_erledigt FROM dbo.ivok WHERE ivok_key_ivok = 1"));
            // Resetting R2, which the seed marked done, clears its flag.
            Assert.False(service.SetzeZurueck(Datenbank.Parameter, new[] { Kopf(2) }).HatFehler());
            Assert.Equal("t,f", Datenbank.Skalar("SELECT string_agg(CASE WHEN ivok_erledigt THEN 't' ELSE 'f' END, ',' ORDER BY ivok_key_ivok) FROM dbo.ivok"));
        }

        [Fact]
        public void AbgleichVerteiltDenRabattUebernimmtPreiseUndLieferantenrabatt()
        {
            LegeRechnungenAn();
            var service = new InvRechnungskopfImplementation();
            service.Pruefe(Datenbank.Parameter, new[] { Kopf(1) });
            // With both flags set, the invoice discount goes into the receipt prices and into a
            // supplier discount entry.
            var buchung = new InvRechnungsBuchungsParameter { RabattInArtikelPreisUebernehmen = true, RabattInLieferantenstammUebernehmen = true };

            Assert.False(service.RechnungenAbgleichen(Datenbank.Parameter, new[] { Kopf(1) }, buchung).HatFehler());
            // Both receipt sizes end with gross 60 and net 60 less the 10 % invoice discount, 54.
            Assert.Equal("60.00/54.00", Datenbank.Skalar("SELECT string_agg(DISTINCT wpag_ek_brutto || '/' || wpag_ek_netto, ',') FROM dbo.wpag"));
            // One supplier discount row for supplier 5, described by the invoice number, with the
            // 10 % discount.
            Assert.Equal("L/5/RN R1/10.00", Datenbank.Skalar("SELECT rabf_typ || '/' || rabf_key_rabk || '/' || rabf_bez || '/' || rabf_rabatt FROM dbo.rabf"));

            // erweitertes Rabattmodell: kein Lieferantenrabatt; ohne Rabatt im Artikelpreis gilt der Bruttopreis, die Kondition
            // der Zuordnung (10 %) gaebe 54: die Differenz wird eine Deltakondition (raba 14) in einer neuen Zuordnung des Wareneingangs
            Datenbank.Fuehre(@"DELETE FROM dbo.rabk; DELETE FROM dbo.akek; DELETE FROM dbo.akez; DELETE FROM dbo.schl WHERE schl_tabelle IN ('akek', 'akez');
                INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 1317, '2');
                INSERT INTO dbo.akek (akek_mandant, akek_key_akek, akek_key_lief, akek_key_raba, akek_lfdnr, akek_rabatt) VALUES (1, 60, 5, 3, 1, 10);
                INSERT INTO dbo.akez VALUES (1, 50, 60); UPDATE dbo.wpag SET wpag_key_akez = 50");
            // Second run with the article price flag off and the extended model active, on the
            // same assigned receipts.
            Assert.False(service.RechnungenAbgleichen(Datenbank.Parameter, new[] { Kopf(1) }, new InvRechnungsBuchungsParameter { RabattInLieferantenstammUebernehmen = true }).HatFehler());
            // Net now equals gross 60, because the discount is not taken into the article price.
            Assert.Equal("60.00/60.00", Datenbank.Skalar("SELECT string_agg(DISTINCT wpag_ek_brutto || '/' || wpag_ek_netto, ',') FROM dbo.wpag"));
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.rabf"));
            // The new condition gets key 1, type 14, sequence 2 and -10 %, which cancels the 10 %
            // of condition 60.
            Assert.Equal("1/14/2/-10.00", Datenbank.Skalar("SELECT akek_key_akek || '/' || akek_key_raba || '/' || akek_lfdnr || '/' || akek_rabatt FROM dbo.akek WHERE akek_key_akek <> 60"));
            // The akez now on wpag 30 links both the new condition 1 and the original 60.
            Assert.Equal("1,60", Datenbank.Skalar(@"SELECT string_agg(akez_key_akek::text, ',' ORDER BY akez_key_akek) FROM dbo.akez
                WHERE akez_key_akez = (SELECT wpag_key_akez FROM dbo.wpag WHERE wpag_key_wpag = 30)"));

            // Header key 2 is R2, and Erledigt is set on the passed object.
            var erledigt = Kopf(2);
            erledigt.Erledigt = true;
            // Reconciling an invoice marked done is reported as an error.
            Assert.True(service.RechnungenAbgleichen(Datenbank.Parameter, new[] { erledigt }, buchung).HatFehler());
        }
    }
}
