/*
 * Integration tests for the goods-receipt entry service, run against a real database. Each test
 * prepares tables with raw SQL through Datenbank.Fuehre, calls WeErfassungImplementation with
 * Datenbank.Parameter, and then reads the written rows back with Datenbank.Skalar. Grunddaten must
 * run first in every booking or lookup test, because it empties the receipt, stock and order
 * tables those tests count and aggregate. The settings test only clears the macro table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Wareneingang;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Putting the class in the "Datenbank" xUnit collection keeps it from running in parallel with
    /// other tests in that collection, which delete and refill the same tables.
    /// </summary>
    [Collection("Datenbank")]
    public class WeErfassungTests
    {
        /// <summary>Artikel 310/1 (Groessen 3 und 4) mit Preisen, Bestand in Filiale 10 und einer offenen Dispo (Auftrag 610/2, 3 offen).</summary>
        public static void Grunddaten()
        {
            // Deletes run before inserts. The receipt, stock and order tables are emptied
            // completely, while master data is removed only for keys 310, 77, 10 and group 'WE'.
            // The order position has quantity 5 with 2 already received, so 3 are open, matching
            // the dispo of 3 for size 3.
            Datenbank.Fuehre(@"DELETE FROM dbo.wkop; DELETE FROM dbo.wpar; DELETE FROM dbo.wpag; DELETE FROM dbo.abes; DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag;
                DELETE FROM dbo.agru WHERE agru_key_agru = 310; DELETE FROM dbo.aaus WHERE aaus_key_agru = 310; DELETE FROM dbo.grps WHERE grps_gg = 'WE';
                DELETE FROM dbo.lief WHERE lief_key_lief = 77; DELETE FROM dbo.fili WHERE fili_key_fili = 10;
                DELETE FROM dbo.arek WHERE arek_key_agru = 310; DELETE FROM dbo.arvk WHERE arvk_key_agru = 310;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_key_lief, agru_gg, agru_matchcode, agru_limod, agru_trademark) VALUES (1, 310, 77, 'WE', 4711, 'Modell 1', 'TM');
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_herst_anr) VALUES (1, 310, 1, 'H-1');
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'WE', 3, '40'), (1, 'WE', 4, '41');
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 77, 'Lief77');
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_kurz) VALUES (1, 10, 'F10');
                INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_brutto, arek_netto) VALUES (1, 310, 1, 3, '2026-01-01', 25, 20), (1, 310, 1, 4, '2026-01-01', 25, 20);
                INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_ab, arvk_vk_soll) VALUES (1, 310, 1, 3, '2026-01-01', 70), (1, 310, 1, 4, '2026-01-01', 70);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_dispo) VALUES (1, 10, 310, 1, 3, 1, 3);
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief) VALUES (1, 610, 77);
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_liefzeit) VALUES (1, 610, 2, 310, 1, '2026-04-01');
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge)
                    VALUES (1, 610, 2, 10, 3, 310, 1, 5, 2)");
        }

        /// <summary>
        /// Builds one entry line for branch 10, article 310/1 with a fixed sales price of 60,
        /// booking date, delivery note and invoice. Only the size, the quantity and the optional
        /// order number vary between calls.
        /// </summary>
        private static WeErfassung _Zeile(byte posRef, int menge, int? bestellNr)
        {
            return new WeErfassung { KeyFili = 10, KeyAgru = 310, KeyAaus = 1, PosRef = posRef, Menge = menge, VkAkt = 60, BestellNr = bestellNr,
                BuchungsDatum = new DateTime(2026, 3, 2, 10, 0, 0), Lieferscheinnummer = "LS7", Rechnungsnummer = "R7" };
        }

        [Fact]
        public void EinstellungenWerdenAlsJsonImMakroGespeichertUndGeladen()
        {
            // With the macro table empty, the first HoleEinstellungen call is expected to return
            // null.
            Datenbank.Fuehre("DELETE FROM dbo.makro");
            var service = new WeErfassungImplementation();
            Assert.Null(service.HoleEinstellungen(Datenbank.Parameter));

            service.SpeichereEinstellungen(Datenbank.Parameter, new WeEinstellungen { KeyFili = 10, DisposNichtReduzieren = true });
            // Compares the exact stored text, so property names, order and casing of the JSON all
            // matter.
            Assert.Equal("{\"KeyFili\":10,\"DisposNichtReduzieren\":true}",
                Datenbank.Skalar("SELECT makro_wert FROM dbo.makro WHERE makro_formular = 'WeErfassung' AND makro_bezeichnung = 'Einstellungen'"));
            var einstellungen = service.HoleEinstellungen(Datenbank.Parameter);
            Assert.Equal(10, einstellungen.KeyFili);
            Assert.True(einstellungen.DisposNichtReduzieren);
        }

        [Fact]
        public void ArtikeldatenBringenJeGroesseBestandUndDispoDerFiliale()
        {
            Grunddaten();
            // A previous receipt header dated 2026-02-01 for the same article, which must come
            // back as LetzterWe.
            Datenbank.Fuehre(@"INSERT INTO dbo.wkop (wkop_key_wkop, wkop_eingangsdatum) VALUES (5, '2026-02-01');
                INSERT INTO dbo.wpar (wpar_key_wpar, wpar_key_wkop, wpar_key_agru, wpar_key_aaus) VALUES (1, 5, 310, 1)");
            var daten = new WeErfassungImplementation().HoleArtikeldaten(Datenbank.Parameter, 10, 310, 1);

            Assert.Equal("4711 Modell 1 Lief77 TM H-1", string.Join(" ", daten.Identnr, daten.Modell, daten.Hersteller, daten.Handelsmarke, daten.Herstellerartnr));
            Assert.Equal(new DateTime(2026, 2, 1), daten.LetzterWe);
            Assert.Equal(new DateTime(2026, 4, 1), daten.Liefertermin);
            // Both sizes of group 'WE' are listed. Size 3 carries stock 1 and dispo 3 from abes,
            // and size 4 has no abes row and reports 0 and 0.
            Assert.Equal(new[] { "10/3/40:1:3", "10/4/41:0:0" }, daten.Bestaende.Select(x => x.KeyFili + "/" + x.PosRef + "/" + x.Groesse + ":" + x.Menge + ":" + x.Dispo));

            // ein unbekannter Artikel: leere Artikeldaten
            Assert.Null(new WeErfassungImplementation().HoleArtikeldaten(Datenbank.Parameter, 10, 999, 1).Bestaende);
        }

        [Fact]
        public void ErfassteZeilenWerdenAlsWareneingangGebucht()
        {
            Grunddaten();
            // The first line is tied to order 610, and the second has no order.
            var liste = new List<WeErfassung> { _Zeile(3, 4, 610), _Zeile(4, 2, null) };
            var ergebnis = new WeErfassungImplementation().SpeichereListe(Datenbank.Parameter, liste);

            Assert.False(ergebnis.HatFehler());
            Assert.Equal("0,1", ergebnis.EingefuegterSchluessel);
            // The delivery note, invoice and supplier 77 (taken from the article) are expected on
            // the headers, and COUNT(*) expects two wkop rows.
            Assert.Equal("77:LS7:R7:2", Datenbank.Skalar("SELECT MIN(wkop_key_lief) || ':' || MIN(wkop_lieferscheinnr) || ':' || MIN(wkop_rechnungsnr) || ':' || COUNT(*) FROM dbo.wkop"));
            // Net 20 and gross 25 purchase prices come from arek, while the sales price is the
            // line's 60, not the 70 from arvk.
            Assert.Equal("3:4.00:20.00:25.00:60.00,4:2.00:20.00:25.00:60.00",
                Datenbank.Skalar("SELECT string_agg(wpag_pos_ref || ':' || wpag_menge || ':' || wpag_ek_netto || ':' || wpag_ek_brutto || ':' || wpag_vk_akt, ',' ORDER BY wpag_pos_ref) FROM dbo.wpag WHERE wpag_key_fili = 10"));
            // die Groesse 3 kam auf die offene Dispo des Auftrags 610/2: 3 waren offen
            Assert.Equal("3:5.000:0.000,4:2.000:0.000", Datenbank.Skalar("SELECT string_agg(abes_pos_ref || ':' || abes_m_bestand || ':' || abes_m_dispo, ',' ORDER BY abes_pos_ref) FROM dbo.abes"));
            // Trace: size 3 stock 1 + 4 = 5 and dispo 3 − 3 = 0. Size 4 goes 0 + 2 = 2 with no
            // dispo. The order's received quantity goes from 2 + 4 = 6.
            Assert.Equal(6m, Datenbank.Skalar("SELECT bpag_eing_menge FROM dbo.bpag"));
        }

        [Fact]
        public void OhnePreisWirdNichtGebucht()
        {
            Grunddaten();
            Datenbank.Fuehre("DELETE FROM dbo.arvk WHERE arvk_key_agru = 310");
            // Without arvk sales prices the booking is expected to fail with a
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new WeErfassungImplementation().SpeichereListe(Datenbank.Parameter, new List<WeErfassung> { _Zeile(3, 1, null) }));
            // After the failed booking, no receipt header may remain.
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.wkop"));
        }
    }
}
