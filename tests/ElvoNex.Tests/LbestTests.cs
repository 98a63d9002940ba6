/*
 * Tests two services. The first is the customer letter for a return, built from the address, text
 * blocks and logo. The second covers supplier orders: writing EDI order messages, marking orders
 * as ordered and refusing to send EDI orders by mail. Daten and Bestellungen are static seeding
 * helpers that clear and refill their tables, and each test calls one of them first, so no test
 * depends on rows from another. Daten writes the logo to a temporary file and stores its path in
 * dbo.mans; the letter's logo bytes are expected to match that file.
 */
using System.Collections.Generic;
using System.IO;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using Implementationen;
using System.Linq;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Runs in the shared "Datenbank" collection, one test after another with the other database
    /// tests.
    /// </summary>
    [Collection("Datenbank")]
    public class LbestTests
    {
        /// <summary>Retoure 3 des Kunden 8 (Anschrift 80) ueber 25 EUR, das Logo des Mandanten, die Textbausteine der Kategorie "retoure".</summary>
        public static string Daten()
        {
            var logo = Path.GetTempFileName();
            // Three known bytes let the test compare the loaded logo exactly.
            File.WriteAllBytes(logo, new byte[] { 1, 2, 3 });
            // The 'kasse' row uses the same [Gutschein] placeholder with different text, so the
            // expected letter shows that only category 'retoure' is used.
            Datenbank.Fuehre(@"DELETE FROM dbo.rvwp; DELETE FROM dbo.kund; DELETE FROM dbo.adre; DELETE FROM dbo.tbst; DELETE FROM dbo.mans;
                INSERT INTO dbo.mans (mans_mandant, mans_brief_firmenlogo) VALUES (1, '" + logo + @"');
                INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_key_kund, rvwp_gutschriftswert) VALUES (1, 3, 500, 1, 8, 25);
                INSERT INTO dbo.kund (kund_mandant, kund_key_kund, kund_key_adre) VALUES (1, 8, 80);
                INSERT INTO dbo.adre (adre_key_adre, adre_anrede, adre_name1, adre_strasse, adre_plz, adre_ort) VALUES (80, 'Frau', 'Meier', 'Hauptstr. 1', '10115', 'Berlin');
                INSERT INTO dbo.tbst (tbst_mandant, tbst_key_tbst, tbst_kategorie, tbst_platzhalter, tbst_text) VALUES
                    (1, 1, 'retoure', '[Anrede]', 'Sehr geehrte [Anrede] [Name],'), (1, 2, 'retoure', '[Anschreiben]', 'zu Ihrer Retoure [Retoure]:'),
                    (1, 3, 'retoure', '[Gutschein]', 'Ihr Gutschein ueber [Gutschriftswert] EUR'), (1, 4, 'kasse', '[Gutschein]', 'falsch');");
            // Returns the logo path; the test in this class does not use it.
            return logo;
        }

        [Fact]
        public void KundenanschreibenMitAnschriftTextenUndLogo()
        {
            Daten();
            // One service instance is reused, so its Fehler is read after each call.
            var dienst = new RetourenKundenanschreibenImplemantation();
            var daten = dienst.HoleDatenFuer(Datenbank.Parameter, new RetourenKundenanschreibenBelegparameter { KeyRvwp = 3 });

            Assert.False(dienst.Fehler.HatFehler());
            Assert.Equal(new byte[] { 1, 2, 3 }, daten.Logo);
            // Address lines are separated by line breaks; removing "\r" lets the check pass with
            // either "\n" or "\r\n".
            Assert.Equal("Frau\nMeier\nHauptstr. 1\n10115 Berlin", daten.Kundenadresse.Replace("\r", ""));
            // [Anrede] and [Name] are filled from the customer's address row.
            Assert.Equal("Sehr geehrte Frau Meier,", daten.Briefanrede);
            Assert.Equal("zu Ihrer Retoure 3:", daten.Brieftext);
            // The value 25 is written with a decimal comma and two decimal places.
            Assert.Equal("Ihr Gutschein ueber 25,00 EUR", daten.Gutscheintextbaustein);

            var unbekannt = dienst.HoleDatenFuer(Datenbank.Parameter, new RetourenKundenanschreibenBelegparameter { KeyRvwp = 4 });
            Assert.True(dienst.Fehler.HatFehler());
            // A return key without a row produces an error and data whose KeyRvwp is 0.
            Assert.Equal(0, unbekannt.KeyRvwp);

            Datenbank.Fuehre("DELETE FROM dbo.tbst WHERE tbst_kategorie = 'retoure'");
            dienst.HoleDatenFuer(Datenbank.Parameter, new RetourenKundenanschreibenBelegparameter { KeyRvwp = 3 });
            // Once no 'retoure' text blocks remain, the first message reports that they are
            // missing.
            Assert.Contains("Keine RetourenTextbausteine", dienst.Fehler.Fehlermeldungen[0].Fehlermeldung);
        }

        /// <summary>Auftrag 700 (EDI, Lieferant 5 mit EDI-Empfaenger 99 und einheitlichem Liefertermin), 701 (ohne Liefertermin), 702 (kein EDI).</summary>
        public static void Bestellungen()
        {
            // Order 700 has two branch rows: one with 3 pieces and nothing received, and one with
            // 2 pieces already fully received. Orders 701 and 702 have one row each.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.lein; DELETE FROM dbo.lief; DELETE FROM dbo.agru;
                INSERT INTO dbo.lein (lein_key_lief, lein_einheitlicher_liefertermin) VALUES (5, true);
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz, lief_edem_empf) VALUES (1, 5, 'Lloyd', 99), (1, 6, 'Stoff', NULL);
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr, bkop_statuswe, bkop_statusbest, bkop_art_edi)
                    VALUES (1, 700, 5, 'A700', 0, 0, 1), (1, 701, 5, 'A701', 0, 0, 1), (1, 702, 6, 'A702', 0, 0, 0);
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_liefzeit)
                    VALUES (1, 700, 1, 500, 1, '2026-03-01'), (1, 701, 1, 500, 1, NULL), (1, 702, 1, 500, 1, '2026-03-01');
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr) VALUES (1, 500, 'X100');
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref, bpag_menge, bpag_eing_menge)
                    VALUES (1, 700, 1, 500, 1, 1, 1, 3, NULL), (1, 700, 1, 500, 1, 2, 1, 2, 2), (1, 701, 1, 500, 1, 1, 1, 2, NULL), (1, 702, 1, 500, 1, 1, 1, 4, NULL);");
            // Old message files are removed so that the existence checks below only see files
            // written in this run.
            foreach (var datei in new[] { 700, 701, 702 }.Select(x => "/tmp/elvonex-edi-test/ORDERS_" + x + ".edi"))
            {
                File.Delete(datei);
            }
        }

        [Fact]
        public void BestellungDurchfuehrenSchreibtEdiNachrichtenUndSetztAufBestellt()
        {
            Bestellungen();
            var dienst = new LieferantenBestellungImplementation();

            // Errors are collected and returned while the other orders are still processed; A701
            // appears because its position has no delivery date.
            var fehler = dienst.FuehreBestellungDurch(Datenbank.Parameter, new List<int> { 700, 701, 702 });

            Assert.Contains("A701", fehler.ToString());
            var nachricht = File.ReadAllText("/tmp/elvonex-edi-test/ORDERS_700.edi");
            Assert.Contains("BGM+220+A700+9'", nachricht);
            // Receiver 99 comes from lief_edem_empf and X100 from dbo.agru. The quantity is 3, so
            // the fully received branch row adds nothing.
            Assert.Contains("NAD+SU+99::9'LIN+1++X100:SA'QTY+21:3'UNS+S'UNT+8+700'", nachricht);
            // 701 fails and 702 is not an EDI order, so neither gets a file.
            Assert.False(File.Exists("/tmp/elvonex-edi-test/ORDERS_701.edi"));
            Assert.False(File.Exists("/tmp/elvonex-edi-test/ORDERS_702.edi"));

            Assert.False(dienst.SetzeAufBestellt(Datenbank.Parameter, new List<int> { 700 }).HatFehler());
            // Only 700 moves to status 1, which shows that writing the messages did not change any
            // status.
            Assert.Equal("700:1|701:0|702:0", Datenbank.Skalar("SELECT string_agg(bkop_bestnr || ':' || bkop_statusbest, '|' ORDER BY bkop_bestnr) FROM dbo.bkop"));
        }

        [Fact]
        public void EdiBestellungenAusDerListeGehenNichtPerMail()
        {
            Bestellungen();
            // Supplier 6, used by the non-EDI order 702, gets the retrieval flag and mail accounts
            // 2 and 3; both suppliers get an e-mail address row.
            Datenbank.Fuehre(@"UPDATE dbo.lief SET lief_edi_abrufart = true, lief_key_mkto_abruf = 2, lief_key_mkto_versand = 3 WHERE lief_key_lief = 6;
                DELETE FROM dbo.adre; INSERT INTO dbo.adre (adre_key_adre, adre_ansart, adre_email) VALUES (5, 1, 'auftrag@lloyd.test'), (6, 1, 'auftrag@stoff.test')");
            var dienst = new LieferantenBestellungImplementation();

            var liste = dienst.LadeLieferantenBestellungListe(Datenbank.Parameter, true, true, null, null, null, null, null, null, 0);
            // Each row reads order, EDI flag, receiver, retrieval flag and the two mail accounts;
            // null values appear as empty parts, and 702 shows the settings of supplier 6.
            Assert.Equal("700:1:99:False::|701:1:99:False::|702:0::True:2:3", string.Join("|", liste.Select(x => string.Join(":",
                x.bkop_bestnr, x.bkop_art_edi, x.lief_edem_empf, x.lief_edi_abrufart, x.lief_key_mkto_abruf, x.lief_key_mkto_versand))));
            var ergebnis = dienst.VersendeLieferantenBestellungenEmail(Datenbank.Parameter, liste, new Mkto { mkto_key_mkto = 3 }, false, false, false);
            // Every message returned is this same text, so none of the listed orders is sent by
            // mail.
            Assert.Equal("EDI-Auftraege wurden nicht per E-Mail versendet.", string.Join(";", ergebnis.Fehler.Fehlermeldungen.Select(x => x.Fehlermeldung).Distinct()));
        }
    }
}
