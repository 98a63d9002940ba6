/*
 * Tests the selection workflow (goods handed out to a customer against a receipt) against the
 * database. Auswahlen seeds one open receipt with two article positions and a down payment, plus a
 * closed receipt. It is internal static so it can be reused elsewhere. The facts load the open
 * selections by branch, take them back into stock, invoice them, and resolve the default branch
 * for documents from user-specific or all-user settings.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class AuswahlTests
    {
        /// <summary>Bon 5 (Filiale 10, Kunde 77): zwei ausgegebene Artikel und eine Anzahlung von 30; Bon 6 ist erledigt.</summary>
        internal static void Auswahlen()
        {
            // Position 3 of receipt 5 has article key 0 and carries the down payment of 30.
            // Receipt 6 is closed, with nothing open. Stock exists only for article 4711, with a
            // quantity of 4. Article 4712 has no stock row.
            Datenbank.Fuehre(@"DELETE FROM dbo.awal; DELETE FROM dbo.kabt; DELETE FROM dbo.abes; DELETE FROM dbo.blgk; DELETE FROM dbo.blgp;
                DELETE FROM dbo.mans; INSERT INTO dbo.mans (mans_mandant, mans_hauswaer) VALUES (1, 'EUR');
                INSERT INTO dbo.kabt (kabt_mandant, kabt_key_fili, kabt_kasse, kabt_key_kast, kabt_bonnr, kabt_key_kund) VALUES (1, 10, 1, 3, 5, 77);
                INSERT INTO dbo.awal (awal_mandant, awal_key_fili, awal_kasse, awal_key_kast, awal_bonnr, awal_bonpos, awal_key_agru, awal_key_aaus, awal_pos_ref,
                    awal_menge, awal_menge_offen, awal_offen, awal_vk_akt, awal_vk_soll) VALUES
                    (1, 10, 1, 3, 5, 1, 4711, 1, 3, 1, 1, true, 79.90, 89.90),
                    (1, 10, 1, 3, 5, 2, 4712, 1, 4, 2, 2, true, 49.90, 49.90),
                    (1, 10, 1, 3, 5, 3, 0, 0, 255, 1, 1, true, 30, 30),
                    (1, 10, 1, 3, 6, 1, 4711, 1, 3, 1, 0, false, 79.90, 89.90);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 10, 4711, 1, 3, 4)");
        }

        private static List<Auswahl> _Offene(AuswahlImplementation auswahl)
        {
            // The only filter is branch key 10, joined with Und and compared for equality.
            return auswahl.HoleAlleZurBearbeitungFuerFilter(Datenbank.Parameter, new List<Filterkriterium>
                { new Filterkriterium { Tabellenfeld = "awal_key_fili", Wert = 10, Filtertyp = Filtertyp.Und, Operator = Operator.Gleich } }).ToList();
        }

        [Fact]
        public void ZurueckgenommeneAuswahlGehtInDenBestandUndIhreAnzahlungWirdErledigt()
        {
            Auswahlen();
            var auswahl = new AuswahlImplementation();

            var offene = _Offene(auswahl);
            // Only receipt 5 is loaded, because receipt 6 is closed. The down payment row shows up
            // as Anzahlung 30, not as a position, so two positions remain.
            Assert.Equal("5|77|30|1:4711:3:1,2:4712:4:2", string.Join(";", offene.Select(a => a.Bon + "|" + a.KeyKund + "|" + a.Anzahlung.ToString("0") + "|"
                + string.Join(",", a.Positionen.Select(p => p.BonPosition + ":" + p.KeyAgru + ":" + p.PosRef + ":" + p.Menge)))));

            Assert.False(auswahl.NehmeAuswahlenZurueck(Datenbank.Parameter, offene).HatFehler());

            // Stock for 4711 rises from 4 to 5 by the returned quantity of 1.
            Assert.Equal(5m, Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes WHERE abes_key_agru = 4711"));
            // Article 4712 had no stock row, so one holding the returned 2 must have been created.
            Assert.Equal(2m, Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes WHERE abes_key_agru = 4712"));
            // All three open rows of receipt 5 are closed, including the down payment row.
            Assert.Equal(0L, Datenbank.Skalar("SELECT count(*) FROM dbo.awal WHERE awal_offen"));
            Assert.Empty(_Offene(auswahl));
        }

        [Fact]
        public void RuecknahmeEinerUnbekanntenAuswahlpositionWirdGanzZurueckgerollt()
        {
            Auswahlen();
            var offen = _Offene(new AuswahlImplementation()).Single();
            // Article 4713 has no selection row, so taking this position back must fail.
            offen.Positionen.Add(new AuswahlPosition { BonPosition = 9, KeyAgru = 4713, Menge = 1 });

            Assert.True(new AuswahlImplementation().NehmeAuswahlenZurueck(Datenbank.Parameter, new List<Auswahl> { offen }).HatFehler());

            // Stock is still 4 and all three rows are still open, so the valid positions processed
            // in the same call were rolled back too.
            Assert.Equal(4m, Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes WHERE abes_key_agru = 4711"));
            Assert.Equal(3L, Datenbank.Skalar("SELECT count(*) FROM dbo.awal WHERE awal_offen"));
        }

        [Fact]
        public void AusgewaehltePositionenWerdenInRechnungGestelltUndDieAuswahlErledigt()
        {
            Auswahlen();
            var auswahl = new AuswahlImplementation();
            var offen = _Offene(auswahl).Single();
            offen.Positionen[0].Ausgewaehlt = true;
            offen.Positionen[1].Ausgewaehlt = true;

            // The invoice is created for branch 20, not for the receipt's branch 10.
            var ergebnis = auswahl.ErstelleRechnungenFuer(Datenbank.Parameter, new List<Auswahl> { offen }, 20, false);

            Assert.False(ergebnis.Fehler.HatFehler());
            Assert.Equal(new List<int> { 1 }, ergebnis.SchluesselListe);
            // The amount uses the current prices, not the target price of 89.90: 79.90 + 2 × 49.90
            // = 179.70, less the down payment of 30, gives 149.70.
            Assert.Equal("R1|20|77|149.70", Datenbank.Skalar("SELECT blgk_belegnummer || '|' || blgk_key_fili || '|' || blgk_key_kund || '|' || blgk_betrag FROM dbo.blgk"));
            // Three document lines are written: the two articles plus the down payment.
            Assert.Equal(3L, Datenbank.Skalar("SELECT count(*) FROM dbo.blgp"));
            Assert.Equal(3L, Datenbank.Skalar("SELECT count(*) FROM dbo.awal WHERE NOT awal_offen AND awal_belegnummer = 'R1'"));
        }

        [Fact]
        public void StandardfilialeFuerBelegeIstDieDesBenutzers()
        {
            // Branch keys 10 and 20 are stored as text in stand_wert. Editor 0 sets 10, editor 7
            // sets 20, and editor 9 has a row only for a different control.
            Datenbank.Fuehre(@"DELETE FROM dbo.stand; DELETE FROM dbo.fili;
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 810, 'Nord'), (1, 20, 820, 'Sued');
                INSERT INTO dbo.stand (stand_mandant, stand_control, stand_editor, stand_bez, stand_wert) VALUES
                    (1, 'BelegControl', 0, 'blgk_key_fili', '10'), (1, 'BelegControl', 7, 'blgk_key_fili', '20'), (1, 'AndereControl', 9, 'blgk_key_fili', '10')");

            // The test parameter gets "Sued", so the editor-7 row takes precedence over the
            // editor-0 row for it.
            Assert.Equal("Sued", new AuswahlImplementation().HoleStandardfilialeFuerBelege(Datenbank.Parameter).fili_kurz);
            // Benutzer 9 ohne eigenen Wert bekommt den fuer alle, nicht den von Benutzer 7
            Assert.Equal("Nord", new AuswahlImplementation().HoleStandardfilialeFuerBelege(new ServerParameter { Mandant = 1, Editor = 9 }).fili_kurz);

            Datenbank.Fuehre("DELETE FROM dbo.stand");
            // Without any setting rows, no branch is returned at all.
            Assert.Null(new AuswahlImplementation().HoleStandardfilialeFuerBelege(Datenbank.Parameter));
        }
    }
}
