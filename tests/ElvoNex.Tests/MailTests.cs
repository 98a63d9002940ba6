/*
 * Sends order letters, supplier return slips and customer letters as PDF mails to a local SMTP
 * receiver, then checks recipients, sender, texts and the report parameters embedded in the
 * attachments. _Daten seeds two suppliers with different address types and one marketing object,
 * and _Retoure builds return rows whose number and article number derive from the key. Each test
 * wraps sending in DisposableSmtp so the receiver stops even when an assertion fails.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Report;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class MailTests
    {
        /// <summary>
        /// Holds one pair per delivered mail, with the recipient as key and the raw message as
        /// value; the SMTP receiver fills it.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _Mails = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Only the key is set; the sender name and address in the From header come from the seeded
        /// mkto row with key 3.
        /// </summary>
        private static readonly Mkto _Mkto = new Mkto { mkto_key_mkto = 3 };

        /// <summary>Lieferant 5 (nur Retourenanschrift 2 mit Mail), Lieferant 6 (Bestellanschrift 1 mit Mail), Marketingobjekt 3 als Absender.</summary>
        private static void _Daten()
        {
            // The address rows reuse the supplier keys 5 and 6 as adre_key_adre. Both suppliers
            // have lief_ansart_retoure 2, so returns go to the type 2 address, which only supplier
            // 5 has.
            Datenbank.Fuehre(@"DELETE FROM dbo.adre; DELETE FROM dbo.lief; DELETE FROM dbo.mkto; DELETE FROM dbo.opti;
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_lief, lief_kurz, lief_ansart_retoure) VALUES (1, 5, 4711, 'Leder', 2), (1, 6, 4712, 'Stoff', 2);
                INSERT INTO dbo.adre (adre_key_adre, adre_ansart, adre_email) VALUES (6, 1, 'bestellung@stoff.test'), (5, 2, 'retoure@leder.test');
                INSERT INTO dbo.mkto (mkto_mandant, mkto_key_mkto, mkto_name, mkto_email) VALUES (1, 3, 'Schuh AG', 'einkauf@schuh.test');");
        }

        private static RetourenUebersicht _Retoure(int key, int keyLief, byte art, byte status)
        {
            // The expected messages quote R plus the key as return number and A plus the key as
            // article number.
            return new RetourenUebersicht { rvwp_key_rvwp = key, rvwp_key_lief = keyLief, rvwp_retourennummer = "R" + key, rvwp_retourenart = art, rvwp_status_lieferant = status, agru_anr = "A" + key };
        }

        [Fact]
        public void BestellbriefGehtAlsPdfPerMailAnDenLieferanten()
        {
            _Daten();
            using (var smtp = new DisposableSmtp(_Mails))
            {
                // Order 700 goes out. Order 701 is an EDI order (bkop_art_edi 2) and is skipped
                // with a message, and 702 belongs to supplier 5, which has no type 1 address with
                // a mail.
                var ergebnis = new BestellbriefReportEmailVersender().ErmittleBestellbriefbelegeUndSendePerMailAnLieferanten(Datenbank.Parameter,
                    new List<LieferantenBestellung>
                    {
                        new LieferantenBestellung { bkop_bestnr = 700, bkop_key_lief = 6, bkop_Auftragsnr = "A700" },
                        new LieferantenBestellung { bkop_bestnr = 701, bkop_key_lief = 6, bkop_Auftragsnr = "A701", bkop_art_edi = 2 },
                        new LieferantenBestellung { bkop_bestnr = 702, bkop_key_lief = 5, bkop_Auftragsnr = "A702" }
                    }, _Mkto, true, true, false);

                Assert.Equal(new[] { "EDI-Auftraege wurden nicht per E-Mail versendet.", "Fuer den Lieferanten Leder ist keine E-Mail-Adresse hinterlegt." },
                    ergebnis.Fehler.Fehlermeldungen.Select(x => x.Fehlermeldung));
                // Exactly one mail arrives, to supplier 6.
                var mail = Assert.Single(_Mails);
                Assert.Equal("bestellung@stoff.test", mail.Key);
                Assert.Contains("From: \"Schuh AG\" <einkauf@schuh.test>", mail.Value);
                // The attachment named after the order number is a PDF whose content carries the
                // report name and its parameters as escaped JSON, here order 700 and grouping 2.
                var pdf = Empfaenger.PdfAnhang(mail.Value, "Auftragsnummer_A700.pdf");
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("(BestellBrief) Tj", pdf);
                Assert.Contains("BestellNr\\\\\":[700]", pdf);
                Assert.Contains("Gruppierung\\\\\":2", pdf);
            }
        }

        [Fact]
        public void RetourenbelegeGehenNurVeroeffentlichtUndOffenAnDieRetourenanschrift()
        {
            _Daten();
            using (var smtp = new DisposableSmtp(_Mails))
            {
                // There are four returns of supplier 5: status 4 with return type 0 and with type
                // 1 are sent, status 2 is refused as unpublished, and status 9 as done.
                var ergebnis = new RetourenReportEmailVersender().ErmittleRetourenbelegeUndSendePerMailAnLieferanten(Datenbank.Parameter,
                    new List<RetourenUebersicht> { _Retoure(1, 5, 0, 4), _Retoure(2, 5, 1, 4), _Retoure(3, 5, 0, 2), _Retoure(4, 5, 0, 9) }, _Mkto);

                // Success lines are joined with CRLF, each followed by an empty line.
                Assert.Equal("Der Beleg R1 wurde an den Lieferanten versendet.\r\n\r\nDer Beleg R2 wurde an den Lieferanten versendet.\r\n\r\n", ergebnis.Inhalt);
                // Distinct tolerates a message reported more than once; for the unpublished row
                // the text names the article instead of the return number.
                Assert.Equal(new[] { "Der Beleg zu Artikel A3 kann nicht versendet werden: er ist nicht veroeffentlicht.", "Der Beleg R4 kann nicht versendet werden: er ist erledigt." },
                    ergebnis.Fehler.Fehlermeldungen.Select(x => x.Fehlermeldung).Distinct());
                Assert.Equal(new[] { "retoure@leder.test", "retoure@leder.test" }, _Mails.Select(x => x.Key));
                // Return type 0 leads to report type 7 and type 1 to report type 6, and the
                // dictionary maps the return key to its number.
                Assert.Contains("\"Reportsart\":7", Empfaenger.PdfAnhang(_Mails[0].Value, "Retourennummer_R1.pdf"));
                Assert.Contains("\"RetourenDictonary\":{\"1\":\"R1\"}", Empfaenger.PdfAnhang(_Mails[0].Value, "Retourennummer_R1.pdf"));
                Assert.Contains("\"Reportsart\":6", Empfaenger.PdfAnhang(_Mails[1].Value, "Retourennummer_R2.pdf"));
            }
        }

        [Fact]
        public void KundenanschreibenGehtAnDenKunden()
        {
            _Daten();
            using (var smtp = new DisposableSmtp(_Mails))
            {
                var versender = new RetourenKundenanschreibenReportEmailVersender();

                // Return type 0 goes to the given customer address and type 1 fails. Marketing
                // object 9 fails because it has no sender address, so only one mail arrives.
                var ergebnis = versender.ErmittleRetourenKundenanschreibenUndSendePerMailAnKunde(Datenbank.Parameter, _Retoure(1, 5, 0, 4), _Mkto, "kunde@mail.test");
                var lagerretoure = versender.ErmittleRetourenKundenanschreibenUndSendePerMailAnKunde(Datenbank.Parameter, _Retoure(2, 5, 1, 4), _Mkto, "kunde@mail.test");
                var ohneAbsender = versender.ErmittleRetourenKundenanschreibenUndSendePerMailAnKunde(Datenbank.Parameter, _Retoure(1, 5, 0, 4), new Mkto { mkto_key_mkto = 9 }, "kunde@mail.test");

                Assert.Equal("Der Beleg R1 wurde an den Kunden versendet.", ergebnis.Inhalt);
                Assert.True(lagerretoure.Fehlerhaft());
                Assert.Equal("Das Marketingobjekt 9 hat keine Absenderadresse.", ohneAbsender.Fehler.Fehlermeldungen.Single().Fehlermeldung);
                var mail = Assert.Single(_Mails);
                Assert.Equal("kunde@mail.test", mail.Key);
                var pdf = Empfaenger.PdfAnhang(mail.Value, "Retourennummer_R1.pdf");
                // The customer letter's parameters are the return key, print type 4, no preview
                // and the house currency EUR.
                Assert.Contains("{\"KeyRvwp\":1,\"Druckart\":4,\"Vorschau\":false,\"Hauswaehrung\":\"EUR\"}", pdf);
            }
        }

        private sealed class DisposableSmtp : System.IDisposable
        {
            private readonly System.Net.Sockets.TcpListener _Server;

            public DisposableSmtp(List<KeyValuePair<string, string>> mails)
            {
                // The receiver starts on construction and stops in Dispose.
                _Server = Empfaenger.StarteSmtpServer(mails);
            }

            public void Dispose()
            {
                _Server.Stop();
            }
        }
    }
}
