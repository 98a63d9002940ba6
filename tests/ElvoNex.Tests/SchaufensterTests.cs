/*
 * Tests the shop-window export: writing the price CSV and copying pictures for FTP upload,
 * notifying the shop window over HTTP, clearing renamed attributes, mapping data rows to export
 * objects with marketplace JSON, and storing shop texts and pictures directly and through service
 * channels. Each test gets its own temp folder: the constructor creates it and Dispose deletes it
 * recursively. The constructor also empties the option, shop, article and marketplace tables, so
 * inserts with fixed keys don't collide.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Schaufenster;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Artikelverwaltung;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class SchaufensterTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test instance in its own folder.
        /// </summary>
        private readonly string _Ordner = Path.Combine(Path.GetTempPath(), "elvonex-sf-" + Guid.NewGuid().ToString("N"));

        public SchaufensterTests()
        {
            Directory.CreateDirectory(_Ordner);
            Datenbank.Fuehre("DELETE FROM dbo.opti; DELETE FROM dbo.shbi; DELETE FROM dbo.shag; DELETE FROM dbo.agru; DELETE FROM dbo.mapl; DELETE FROM dbo.mppr");
        }

        public void Dispose()
        {
            Directory.Delete(_Ordner, true);
        }

        /// <summary>
        /// The two exports built from this helper differ only in size: same article and variant,
        /// identity number 123, one picture and the same prices.
        /// </summary>
        private static SchaufensterArtikelExport _Export(string groesse)
        {
            return new SchaufensterArtikelExport { KeyAgru = 5, KeyAaus = 1, IdentNr = 123, AnzahlBilder = 1, Artikelnummer = "SH-ROT0001", Groesse = groesse, Preis = 89.95m, EkNetto = 40m };
        }

        [Fact]
        public void DateiExportiererSchreibtCsvKopiertBilderUndLaedtHoch()
        {
            // The picture sits in a web1 subfolder; its parent folder is the value stored in
            // option row 5001 below.
            var bilder = Directory.CreateDirectory(Path.Combine(_Ordner, "bilder", "web1")).Parent.FullName;
            File.WriteAllText(Path.Combine(bilder, "web1", "O1_12301.jpg"), "bild");
            Datenbank.Fuehre($"INSERT INTO dbo.opti VALUES (1, 5001, '', '{bilder}', NULL)");
            var ftp = Directory.CreateDirectory(Path.Combine(_Ordner, "ftp")).FullName;
            var transfer = Directory.CreateDirectory(Path.Combine(_Ordner, "transfer")).FullName;

            // FTP server rooted at the ftp folder. It is killed after the export and disposed when
            // the using block ends.
            using (var server = Empfaenger.StarteFtpServer(ftp))
            {
                // The identifier is passed with a trailing space; the file name asserted below
                // shows it trimmed.
                new ElvoNexSchaufensterArtikelDateiExportierer().Exportiere(Datenbank.Parameter, transfer, "4012345000009 ",
                    new ObservableCollection<SchaufensterArtikelExport> { _Export("40"), _Export("41") }, null, false);
                server.Kill();
            }

            // Exactly one price file with a ten-digit suffix must land in the FTP folder.
            var csv = Directory.GetFiles(ftp, "pric_4012345000009_*.csv").Single();
            Assert.Matches(@"pric_4012345000009_\d{10}\.csv$", csv);
            var zeilen = File.ReadAllLines(csv);
            // One header line plus one line for each of the two sizes.
            Assert.Equal(3, zeilen.Length);
            Assert.StartsWith("Identnummer;Artikelnummer;", zeilen[0]);
            Assert.Contains(";SH-ROT0001;", zeilen[1]);
            Assert.Contains(";89.95;", zeilen[1]);
            Assert.Contains(";0;", zeilen[1]);
            Assert.Contains(";O1_12301.jpg;", zeilen[2]);
            Assert.Equal("bild", File.ReadAllText(Path.Combine(ftp, "O1_12301.jpg")));
            // The ElvoNexSF work folder under the transfer path is left empty. It must exist, or
            // GetFiles throws.
            Assert.Empty(Directory.GetFiles(Path.Combine(transfer, "ElvoNexSF")));
        }

        [Fact]
        public void UriAufruferInformiertDasSchaufensterUndMeldetFehler()
        {
            // Local HTTP listener on the port the notifier calls.
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{Empfaenger.HttpPort}/");
            listener.Start();
            try
            {
                var aufrufer = new SchaufensterExportUriAufrufer();
                string angefragt = null;
                // The background task answers exactly two requests: the first with 200 and a body,
                // the second with 500. The captured path is set before the first response closes,
                // so it can be read after the first call returns.
                System.Threading.Tasks.Task.Run(() =>
                {
                    var kontext = listener.GetContext();
                    angefragt = kontext.Request.Url.PathAndQuery;
                    kontext.Response.StatusCode = 200;
                    kontext.Response.Close(System.Text.Encoding.UTF8.GetBytes("angenommen"), false);
                    kontext = listener.GetContext();
                    kontext.Response.StatusCode = 500;
                    kontext.Response.Close();
                });

                aufrufer.InformiereSchaufenster(Datenbank.Parameter, "4012345000009");
                // The notifier requests /upload with the identifier as the iln query value.
                Assert.Equal("/upload?iln=4012345000009", angefragt);

                // A 500 reply surfaces as a plain Exception whose message contains this text.
                var fehler = Assert.Throws<Exception>(() => aufrufer.InformiereSchaufenster(Datenbank.Parameter, "4012345000009"));
                Assert.Contains("konnte nicht aufgerufen werden", fehler.Message);
                // An empty identifier throws ArgumentException.
                Assert.Throws<ArgumentException>(() => aufrufer.InformiereSchaufenster(Datenbank.Parameter, ""));
            }
            finally
            {
                // Closing in finally frees the port even when an assertion fails.
                listener.Close();
            }
        }

        [Fact]
        public void KorrigiererLeertUmbenannteEigenschaften()
        {
            // Option 525 with value 'Breite' is the only option row here.
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 525, '', 'Breite', NULL)");
            var liste = new ObservableCollection<SchaufensterArtikelExport> { new SchaufensterArtikelExport { Weite = "G", Absatz = "3", Form = "rund", Sohle = "Gummi" } };

            var korrigiert = new SchaufensterArtikelKorrigierer().SetzeUmbenannteEigenschaftenZurueck(Datenbank.Parameter, liste).Single();

            // Only Weite is emptied; Absatz, Form and Sohle keep their values.
            Assert.Equal(new[] { "", "3", "rund", "Gummi" }, new[] { korrigiert.Weite, korrigiert.Absatz, korrigiert.Form, korrigiert.Sohle });
            // A null list gives an empty result, not an exception.
            Assert.Empty(new SchaufensterArtikelKorrigierer().SetzeUmbenannteEigenschaftenZurueck(Datenbank.Parameter, null));
        }

        [Fact]
        public void ExportMapperLiestZeilenMitMarktplaetzenUndSchreibtSieInDieCsv()
        {
            // Kaufland has a price valid since yesterday with no end date. Temu's price ended two
            // days ago, and Amazon has no price row.
            Datenbank.Fuehre(@"INSERT INTO dbo.mapl VALUES (4, 'Amazon'), (26, 'Kaufland'), (27, 'Temu');
                INSERT INTO dbo.mppr VALUES (1, 26, 5, 1, 49.95, CURRENT_DATE - 1, NULL), (1, 27, 5, 1, 39.95, CURRENT_DATE - 9, CURRENT_DATE - 2)");
            var tabelle = new DataTable();
            foreach (var spalte in new[] { "Artikelnummer", "KeyAgru", "KeyAaus", "Bestand", "Marktplaetze" })
            {
                tabelle.Columns.Add(spalte);
            }
            // Every column holds a string. The Marketplaces column is the comma list of keys 1, 4
            // and 26.
            tabelle.Rows.Add("SH-ROT0001", "5", "1", "3", "1,4,26");
            var mapper = new SchaufensterArtikelExportMapper();
            var datei = Path.Combine(_Ordner, "export.csv");

            SchaufensterArtikelExport artikel;
            using (var leser = tabelle.CreateDataReader())
            {
                leser.Read();
                // Der SELECT des Exports ist T-SQL (#tmp, SELECT … INTO) und laeuft nur auf SQL Server; die Zeilen liest der Mapper trotzdem.
                Assert.Null(new SchaufensterArtikelExportImplementation(mapper).HoleMitFilterUndKeyShop(Datenbank.Parameter, new Filterkriterium[0], 1));
                artikel = mapper.ErzeugeDatenObjektAus(leser);
            }

            // The mapper converts the strings to typed values: KeyAaus to byte, stock to decimal.
            // With list 1,4,26, SchuheDe and Amazon are true and OneBut is false.
            Assert.Equal(new object[] { "SH-ROT0001", 5, (byte)1, 3m, true, true, false },
                new object[] { artikel.Artikelnummer, artikel.KeyAgru, artikel.KeyAaus, artikel.Bestand, artikel.SchuheDe, artikel.Amazon, artikel.OneBut });
            // Kaufland, listed in the column, has KeinVerk 0; Temu, not listed, has 1.
            Assert.Equal("{\"Marktplaetze\":{\"Kaufland\":{\"KeinVerk\":0},\"Temu\":{\"KeinVerk\":1}}}", artikel.Marktplaetze);
            // Only Kaufland has a price valid today. Temu's price has expired and Amazon has none,
            // so both are null.
            Assert.Equal("{\"Marktplatzpreise\":{\"Amazon\":{\"VK-Akt\":null},\"Kaufland\":{\"VK-Akt\":49.95},\"Temu\":{\"VK-Akt\":null}}}", artikel.Marktplatzpreise);

            var schreiber = new SchaufensterArtikelExportSchreiber();
            // The writer's calls go in this order: prepare the file, write rows, then pack and
            // move. Afterwards the data row sits right after the header in the given file.
            schreiber.BereiteCsvExportVor(datei);
            schreiber.SchreibeCsvZeile(artikel);
            schreiber.PackeUndVerschiebeCsvExport();
            Assert.Contains(";SH-ROT0001;", File.ReadAllLines(datei)[1]);
        }

        [Fact]
        public void ShopDatenWerdenGespeichertGeholtUndKopiert()
        {
            // Article 5 exists under two mandants.
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr) VALUES (1, 5, 'SH-ROT0001'), (2, 5, 'SH-ROT0001')");
            var dienst = new ShopDatenImplementation();

            var fehler = dienst.Speichere(Datenbank.Parameter, new ShopDaten { Artikel = new Shag { shag_key_agru = 5, shag_memo = "Weiches Leder", Status = ElementStatus.Neu } });

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // Only one of the two agru rows gets an edit date, so saving touched just mandant 1's
            // article. COUNT comes back as a 64-bit value, hence 1L.
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.agru WHERE agru_editdat IS NOT NULL"));
            Assert.Equal("Weiches Leder", dienst.HoleShopDatenFuer(Datenbank.Parameter, 5).Artikel.shag_memo);
            // Copying gives article 6 the same shop text as article 5.
            Assert.False(dienst.KopierenFuer(Datenbank.Parameter, 5, 6).HatFehler());
            Assert.Equal("Weiches Leder", dienst.HoleShopDatenFuer(Datenbank.Parameter, 6).Artikel.shag_memo);
            // For an article without shop data, the ShopDaten object itself is returned; only its
            // Artikel is null.
            Assert.Null(dienst.HoleShopDatenFuer(Datenbank.Parameter, 7).Artikel);
            // Saving a ShopDaten without Artikel fails, and the error's text is this message.
            Assert.Equal("Es ist kein Artikel vorhanden.", dienst.Speichere(Datenbank.Parameter, new ShopDaten()).ToString());
        }

        [Fact]
        public void UeberWcfWerdenShopTextUndBildGeaendertUndEineKopieErsetztDenText()
        {
            Datenbank.Fuehre(@"INSERT INTO dbo.agru (agru_mandant, agru_key_agru) VALUES (1, 5), (1, 6); INSERT INTO dbo.shag VALUES (1, 5, 'Weiches Leder'), (1, 6, 'Alter Text');
                INSERT INTO dbo.shbi (shbi_mandant, shbi_key_agru, shbi_key_aaus, shbi_bildnr, shbi_bildname) VALUES (1, 5, 1, 1, 'a.jpg'), (1, 5, 1, 2, 'b.jpg')");
            // Runs the same store, fetch and copy steps as the previous test, but through the
            // channel registered under this name.
            var dienst = Dienste.Kanal<IShopDatenService>("ShopDatenImplementation");

            var text = dienst.HoleShopDatenFuer(Datenbank.Parameter, 5).Artikel;
            text.shag_memo = "Glattleder";
            // Status Geaendert makes Speichere update the existing row; the previous test used Neu
            // for a new one.
            text.Status = ElementStatus.Geaendert;
            Assert.False(dienst.Speichere(Datenbank.Parameter, new ShopDaten { Artikel = text }).HatFehler());
            Assert.Equal("Glattleder", dienst.HoleShopDatenFuer(Datenbank.Parameter, 5).Artikel.shag_memo);
            Assert.False(dienst.KopierenFuer(Datenbank.Parameter, 5, 6).HatFehler());
            Assert.Equal("Glattleder", dienst.HoleShopDatenFuer(Datenbank.Parameter, 6).Artikel.shag_memo);

            // Replaces picture 2 of article 5, variant 1, with c.jpg; picture 1 is left alone.
            var bild = new Shbi { shbi_mandant = 1, shbi_key_agru = 5, shbi_key_aaus = 1, shbi_bildnr = 2, shbi_bildname = "c.jpg", Status = ElementStatus.Geaendert };
            Assert.False(Dienste.Kanal<IShbiService>("ShbiImplementation").Speichere(Datenbank.Parameter, bild).HatFehler());
            // Pictures are listed by number: a.jpg is kept, and b.jpg has been replaced by c.jpg.
            Assert.Equal("a.jpg c.jpg", Datenbank.Skalar("SELECT string_agg(shbi_bildname, ' ' ORDER BY shbi_bildnr) FROM dbo.shbi"));
        }
    }
}
