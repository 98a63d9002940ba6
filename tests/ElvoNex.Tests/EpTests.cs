/*
 * Tests for the electronic price label services. xUnit runs the constructor for each test; it
 * resets and seeds branches, an access point, and one article with variant, size, EAN and two
 * price rows. It then starts an HttpListener on a loopback port that logs each request as 'method
 * decoded-URL Authorization' into a blocking queue and answers with a success JSON. The tests call
 * the services in process or over WCF and check database rows and the queued requests through
 * _Naechster. Dispose closes the listener, which ends the receive loop.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ElvoNex.Implementationen;
using ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise;
using ElvoNex.Server;
using GlobaleDefinitionen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>Elektronische Preisetiketten: Access Point (SmartESL) als HttpListener auf 127.0.0.1:50443.</summary>
    [Collection("Datenbank")]
    public class EpTests : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();
        /// <summary>
        /// BlockingCollection lets the test thread wait for the requests the listener task adds.
        /// </summary>
        private readonly BlockingCollection<string> _Aufrufe = new BlockingCollection<string>();

        public EpTests()
        {
            // Branch 8 gets a deletion date, so the tests can expect it to be treated as missing.
            // epza and opti are emptied, so every test starts without label assignments or option
            // rows.
            Datenbank.Fuehre(@"DELETE FROM dbo.fili; DELETE FROM dbo.epap; DELETE FROM dbo.epza; DELETE FROM dbo.agru; DELETE FROM dbo.aaus;
DELETE FROM dbo.aean; DELETE FROM dbo.grps; DELETE FROM dbo.lief; DELETE FROM dbo.arvk; DELETE FROM dbo.farb; DELETE FROM dbo.opti; DELETE FROM dbo.schl;
INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 7, 17, 'Mitte'), (1, 8, 18, 'Alt');
UPDATE dbo.fili SET fili_deldat = now() WHERE fili_key_fili = 8;
INSERT INTO dbo.epap VALUES (1, 7, '127.0.0.1', 'esl', 'geheim');
INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_bez, agru_key_lief, agru_limod, agru_trademark, agru_gg) VALUES (1, 100, '123456', 'Sneaker', 5, 'Runner', 'TM', 'D');
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe, aaus_lianr, aaus_lagerplatz) VALUES (1, 100, 1, 'SW', 'L-77', 'A0102');
INSERT INTO dbo.farb VALUES (1, 'SW', 'schwarz');
INSERT INTO dbo.grps VALUES (1, 'D', 3, '42');
INSERT INTO dbo.lief VALUES (1, 5, 'Hersteller & Co');
INSERT INTO dbo.aean VALUES (1, 100, 1, 3, '4001234567890');
INSERT INTO dbo.arvk VALUES (1, 100, 1, 3, 0, '2020-01-01', 89.95, 0, 99.95), (1, 100, 1, 3, 7, '2021-01-01', 79.95, 69.95, 99.95);");
            _Listener.Prefixes.Add("http://127.0.0.1:50443/");
            _Listener.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                while (_Listener.IsListening)
                {
                    try
                    {
                        var kontext = _Listener.GetContext();
                        // The URL is decoded so the JSON arguments in the path can be compared as
                        // plain text.
                        _Aufrufe.Add(kontext.Request.HttpMethod + " " + WebUtility.UrlDecode(kontext.Request.RawUrl) + " " + kontext.Request.Headers["Authorization"]);
                        // Every request gets the same success body, so the tests only check what
                        // was sent.
                        kontext.Response.Close(System.Text.Encoding.UTF8.GetBytes("{\"code\":0,\"value\":true}"), false);
                    }
                    catch (Exception)
                    {
                        // GetContext throws once Dispose closes the listener, and returning ends
                        // the task.
                        return;
                    }
                }
            });
        }

        public void Dispose()
        {
            _Listener.Close();
        }

        private string _Naechster()
        {
            string aufruf;
            // Waits up to 10 seconds for the next logged request and fails the test with a message
            // when none arrives.
            Assert.True(_Aufrufe.TryTake(out aufruf, 10000), "kein Aufruf am Access Point");
            return aufruf;
        }

        [Fact]
        public void OrdneZuSpeichertDieZuordnungUndVerbindetDasEtikettAmAccessPoint()
        {
            // The label barcode is passed with spaces around it; the stored value and the bind
            // calls are expected with the trimmed '1234'.
            var fehler = new EpZuordnungImplementation().OrdneZu(Datenbank.Parameter, "4001234567890", " 1234 ", 7);
            Assert.False(fehler.HatFehler(), fehler.ToString());
            // The stored row, found through the EAN, ties label 1234 to article 100, aaus 1,
            // pos_ref 3 and branch 7.
            Assert.Equal("1234|100|1|3|7", Datenbank.Skalar("SELECT epza_barcode_etikett || '|' || epza_key_agru || '|' || epza_key_aaus || '|' || epza_pos_ref || '|' || epza_key_fili FROM dbo.epza WHERE epza_barcode_artikel = '4001234567890'"));
            var basic = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("esl:geheim"));
            // Three access point calls are expected; Contains and Single check them, so their
            // order does not matter.
            var aufrufe = new[] { _Naechster(), _Naechster(), _Naechster() };
            Assert.Contains("POST /1.0.0/index.php//smartesl.bind/1.1.0/[\"1234\",0] " + basic, aufrufe);
            Assert.Contains("POST /1.0.0/index.php//smartesl.bind/1.1.0/[\"1234\",\"4001234567890\",false,0,0] " + basic, aufrufe);
            var speichern = aufrufe.Single(x => x.Contains("saveproducts"));
            // The price 69.95 is the reduced price of branch 7's price row, and the manufacturer
            // comes from the lief row; the '&' appears unescaped in the decoded URL.
            Assert.StartsWith("POST /1.0.0/index.php//saveproducts/1.1.0/[[{\"barcode\":\"4001234567890\",\"article_no\":\"123456\",\"price\":69.95,\"datafields\":{\"Hersteller\":\"Hersteller & Co\"", speichern);
            Assert.Contains("\"Groesse\":\"42\"", speichern);

            // An unknown article barcode and the deleted branch 8 each return an error text
            // instead of throwing.
            var unbekannt = new EpZuordnungImplementation().OrdneZu(Datenbank.Parameter, "999", "55", 7);
            Assert.Contains("Es wurde kein Artikel zum Barcode 999 gefunden.", unbekannt.ToString());
            var ohneFiliale = new EpZuordnungImplementation().OrdneZu(Datenbank.Parameter, "4001234567890", "56", 8);
            Assert.Contains("Die Filiale ist nicht vorhanden.", ohneFiliale.ToString());
        }

        [Fact]
        public void HebeAufLoeschtDieZuordnungUndTrenntDasEtikett()
        {
            // Positional insert of an assignment of label 1234 in branch 7.
            Datenbank.Fuehre("INSERT INTO dbo.epza VALUES (1, '1234', '4001234567890', 100, 1, 3, 7)");
            Assert.Equal("4001234567890", new EpArtikelAnfrageImplementation().HoleArtikelFuerEtikettenbarcode(Datenbank.Parameter, "1234").Barcode);
            var dienst = new EpAufhebungImplementation();
            // The removal with branch key 0 succeeds; the second call below, with branch 7, then
            // finds nothing left.
            Assert.False(dienst.HebeAuf(Datenbank.Parameter, "1234", 0).HatFehler());
            Assert.Equal(0L, Datenbank.Skalar("SELECT count(*) FROM dbo.epza"));
            // The removal sends a single bind of the label with 0 to the access point.
            Assert.StartsWith("POST /1.0.0/index.php//smartesl.bind/1.1.0/[\"1234\",0]", _Naechster());
            Assert.Contains("keine Zuordnung gefunden", dienst.HebeAuf(Datenbank.Parameter, "1234", 7).ToString());
            // HebeAufFallsVorhanden treats the missing assignment as no error, unlike HebeAuf.
            Assert.False(dienst.HebeAufFallsVorhanden(Datenbank.Parameter, "1234", 7).HatFehler());
        }

        [Fact]
        public void DerTaskSchicktDieEtikettendatenJeFilialeNurWennEpAktivIst()
        {
            Datenbank.Fuehre("INSERT INTO dbo.epza VALUES (1, '1234', '4001234567890', 100, 1, 3, 7)");
            // With no option rows after the constructor, this run is expected to send nothing
            // within 500 ms.
            new EpAktualisierungTaskAusfuehrer().FuehreAus(new global::GlobaleDefinitionen.Task(), Datenbank.Parameter);
            string aufruf;
            Assert.False(_Aufrufe.TryTake(out aufruf, 500));

            // Once this option row holds '1', the same task run is expected to send the label data
            // of the assigned article.
            Datenbank.Fuehre("INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 5064, '1')");
            new EpAktualisierungTaskAusfuehrer().FuehreAus(new global::GlobaleDefinitionen.Task(), Datenbank.Parameter);
            Assert.Contains("saveproducts/1.1.0/[[{\"barcode\":\"4001234567890\"", _Naechster());
        }

        [Fact]
        public void ArtikelanfragenUndLesedienste()
        {
            var anfrage = new EpArtikelAnfrageImplementation();
            // The scanned barcode carries a trailing CRLF and is still expected to match.
            var artikel = anfrage.HoleArtikelFuer(Datenbank.Parameter, "4001234567890\r\n");
            Assert.Equal(100, artikel.KeyAgru);
            Assert.Equal("42", artikel.Groesse);
            // VkSoll 89.95 is the target price from the branch 0 price row.
            Assert.Equal(89.95m, artikel.VkSoll);
            Assert.False(anfrage.HoleArtikelFuer(Datenbank.Parameter, "1").IstGueltig());
            // The storage place is looked up as 'A-01-02' although aaus holds 'A0102', and the
            // colour name comes from farb.
            Assert.Equal("schwarz", anfrage.HoleArtikelFuerLagerplatz(Datenbank.Parameter, "A-01-02").Single().Farbe);
            // For today at branch 7 the later price row applies, giving the reduced 69.95. For a
            // date before both rows no price applies, and VkSoll is 0.
            Assert.Equal(69.95m, anfrage.HoleArtikelFuerBarcodeFuerPreisdatum(Datenbank.Parameter, "4001234567890", DateTime.Today, 7).Single().VkRedu);
            Assert.Equal(0m, anfrage.HoleArtikelFuerBarcodeFuerPreisdatum(Datenbank.Parameter, "4001234567890", new DateTime(2019, 1, 1), 7).Single().VkSoll);

            // Only branch 7 (number 17) is expected, because branch 8 carries a deletion date.
            Assert.Equal(17m, new LogFilialErmittlerImplementation().HoleFilialen(Datenbank.Parameter).Single().Filiale);
            Datenbank.Fuehre("INSERT INTO dbo.epza VALUES (1, '1234', '4001234567890', 100, 1, 3, 7)");
            var daten = new EpEtikettendatenImplementation().HoleEtikettendatenFuerArtikel(Datenbank.Parameter, 100).Single();
            Assert.Equal("Runner", daten.Modell);
            // The label data use branch 7's price row, so VkSoll is 79.95 rather than 89.95.
            Assert.Equal(79.95m, daten.VkSoll);
        }

        [Fact]
        public void DieEpDiensteLaufenUeberWcf()
        {
            // Each service is reached over BasicHttpBinding at Dienste.Port, with the
            // implementation class name as the path.
            var port = Dienste.Port;
            var binding = new BasicHttpBinding();
            var anfrage = new ChannelFactory<IEpArtikelAnfrageService>(binding, "http://127.0.0.1:" + port + "/EpArtikelAnfrageImplementation").CreateChannel();
            Assert.Equal("123456", anfrage.HoleArtikelFuer(Datenbank.Parameter, "4001234567890").Artikelnummer);
            var epza = new ChannelFactory<IEpzaService>(binding, "http://127.0.0.1:" + port + "/EpzaImplementation").CreateChannel();
            // An assignment with only label '9' and branch 7 saves without error. HoleAlle then
            // returns just this row, because the constructor emptied epza.
            Assert.False(epza.Speichere(Datenbank.Parameter, new Epza { Status = ElementStatus.Neu, epza_barcode_etikett = "9", epza_key_fili = 7 }).HatFehler());
            Assert.Single(epza.HoleAlle(Datenbank.Parameter));
            var epap = new ChannelFactory<IEpapService>(binding, "http://127.0.0.1:" + port + "/EpapImplementation").CreateChannel();
            Assert.Equal("127.0.0.1", epap.HoleAlle(Datenbank.Parameter).Single().epap_adresse);
            var aufhebung = new ChannelFactory<IEpAufhebungService>(binding, "http://127.0.0.1:" + port + "/EpAufhebungImplementation").CreateChannel();
            // Removing an unknown label with HebeAufFallsVorhanden also succeeds over WCF.
            Assert.False(aufhebung.HebeAufFallsVorhanden(Datenbank.Parameter, "77", 7).HatFehler());
        }
    }
}
