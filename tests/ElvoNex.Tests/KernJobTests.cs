/*
 * Covers infrastructure services: image upload into files, the free-space check, zip extraction
 * into a picture folder, the two task runners, the per-table key generator and the interface log
 * with its summary view. Each test instance gets its own temporary folder, created in the
 * constructor and deleted with its contents in Dispose. The database tests empty their table
 * first, then write through the services and read the results back.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class KernJobTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps folders of different instances and leftover runs apart.
        /// </summary>
        private readonly string _Ordner = Path.Combine(Path.GetTempPath(), "elvonex-" + Guid.NewGuid().ToString("N"));

        public KernJobTests()
        {
            Directory.CreateDirectory(_Ordner);
        }

        public void Dispose()
        {
            Directory.Delete(_Ordner, true);
        }

        [Fact]
        public void LadeBildDateiHochHaengtAnOderErsetztDieVeralteteDatei()
        {
            var dienst = new DateiUploadImplementation();
            var datei = Path.Combine(_Ordner, "ImageTmp.jpg");

            // With false the second call appends, so {1, 2} followed by {3} leaves the file as 1,
            // 2, 3.
            Assert.True(dienst.LadeBildDateiHoch(Datenbank.Parameter, datei, new byte[] { 1, 2 }, false).Erfolgreich());
            Assert.True(dienst.LadeBildDateiHoch(Datenbank.Parameter, datei, new byte[] { 3 }, false).Erfolgreich());
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(datei));

            // With true the existing content is replaced.
            Assert.True(dienst.LadeBildDateiHoch(Datenbank.Parameter, datei, new byte[] { 9 }, true).Erfolgreich());
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(datei));

            // A missing parent directory comes back as a failed result, not as an exception.
            var fehlschlag = dienst.LadeBildDateiHoch(Datenbank.Parameter, Path.Combine(_Ordner, "fehlt", "x.jpg"), new byte[] { 1 }, false);
            Assert.True(fehlschlag.Fehlerhaft());
        }

        [Fact]
        public void PruefeLaufwerksFreiePlatzVerlangtZwanzigGigabyte()
        {
            var ergebnis = new DateiUploadImplementation().PruefeLaufwerksFreiePlatz(Datenbank.Parameter, _Ordner);

            // The expectation comes from the same drive, the ready one whose root is the longest
            // prefix of the folder path. The test therefore holds whether or not 20,000,000,000
            // bytes are free.
            var laufwerk = DriveInfo.GetDrives().Where(x => x.IsReady && _Ordner.StartsWith(x.Name)).OrderByDescending(x => x.Name.Length).First();
            Assert.Equal(laufwerk.TotalFreeSpace >= 20000000000L, ergebnis.Erfolgreich());
            if (ergebnis.Fehlerhaft())
            {
                Assert.Equal("Auf dem Transferlaufwerk ist nicht genug freier Platz vorhanden.", ergebnis.ToString());
            }
        }

        [Fact]
        public void EntpackeZipDateiErsetztDasVerzeichnisUndMerktEsSich()
        {
            // bril is emptied so the single row written by the extraction can be read back.
            Datenbank.Fuehre("DELETE FROM dbo.bril");
            var zip = Path.Combine(_Ordner, "bilder.zip");
            var quelle = Directory.CreateDirectory(Path.Combine(_Ordner, "quelle")).FullName;
            File.WriteAllText(Path.Combine(quelle, "neu.jpg"), "neu");
            ZipFile.CreateFromDirectory(quelle, zip);
            var ziel = Directory.CreateDirectory(Path.Combine(_Ordner, "ziel")).FullName;
            File.WriteAllText(Path.Combine(ziel, "alt.jpg"), "alt");

            // The entries replace the target folder's content: alt.jpg disappears, only neu.jpg
            // remains, the archive is deleted, and the target path is stored in the bril row with
            // haendlerid 42.
            var ergebnis = new ZipDateiEntpackenImplementation().EntpackeZipDatei(Datenbank.Parameter, zip, ziel);

            Assert.True(ergebnis.Erfolgreich(), ergebnis.ToString());
            Assert.Equal(new[] { "neu.jpg" }, Directory.GetFiles(ziel).Select(Path.GetFileName));
            Assert.False(File.Exists(zip));
            Assert.Equal(ziel, Datenbank.Skalar("SELECT bril_pfad FROM dbo.bril WHERE bril_haendlerid = 42"));

            // Called again after the archive has gone, the call still reports success and the
            // target folder is removed.
            Assert.True(new ZipDateiEntpackenImplementation().EntpackeZipDatei(Datenbank.Parameter, zip, ziel).Erfolgreich());
            Assert.False(Directory.Exists(ziel));
        }

        [Fact]
        public void TaskRunnerFuehrtImHintergrundOderDirektAus()
        {
            var hintergrund = new ManualResetEventSlim();
            // TaskRunnerAsync returns without waiting; the event, with a 10-second limit, shows
            // that the action ran.
            new TaskRunnerAsync().Start(() => hintergrund.Set());
            Assert.True(hintergrund.Wait(TimeSpan.FromSeconds(10)));

            var threadDirekt = 0;
            // TaskRunnerDirekt runs the action on the calling thread, so the captured id equals
            // the test thread's.
            new TaskRunnerDirekt().Start(() => threadDirekt = Thread.CurrentThread.ManagedThreadId);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, threadDirekt);
        }

        [Fact]
        public void ErstelleSchluesselZaehltJeTabelleUndMandant()
        {
            // Emptying schl makes the counters start afresh.
            Datenbank.Fuehre("DELETE FROM dbo.schl");
            var generator = new ExtendedSchluesselGenerator();
            // The generator receives its data access before the first key is requested.
            generator.InitialisiereSchluesselGenerator(DatenzugriffFabrik.ErzeugeDbZugriff());

            // Keys count per table and per client: agru gives 1 then 2, agmc starts at 1 on its
            // own, and client 2 starts agru at 1 again.
            Assert.Equal(1, generator.ErstelleSchluessel(Datenbank.Parameter, "agru"));
            Assert.Equal(2, generator.ErstelleSchluessel(Datenbank.Parameter, "agru"));
            Assert.Equal(1, generator.ErstelleSchluessel(Datenbank.Parameter, "agmc"));
            Assert.Equal(1, generator.ErstelleSchluessel(new ServerParameter { Mandant = 2 }, "agru"));

            // A null parameter object or a null data access throws ArgumentNullException instead
            // of producing a key.
            Assert.Throws<ArgumentNullException>(() => generator.ErstelleSchluessel(null, "agru"));
            Assert.Throws<ArgumentNullException>(() => generator.InitialisiereSchluesselGenerator(null));
        }

        [Fact]
        public void SpeicherMeldungSchreibtInsSchnittstellenprotokoll()
        {
            Datenbank.Fuehre("DELETE FROM dbo.impr");
            var dienst = new ImprImplementation();

            // The read-back compares branch, till (stored as byte), table, text, import/export
            // number, date and XML with the values passed here.
            var fehler = dienst.SpeicherMeldung(Datenbank.Parameter, 5, 2, 1, "OK", "17", "kabo", "Bon importiert", 99, new DateTime(2026, 3, 4), 0, "<bon/>");

            Assert.False(fehler.HatFehler(), fehler.ToString());
            var meldung = dienst.HoleAlle(Datenbank.Parameter).Single();
            Assert.Equal(new object[] { 5, (byte)2, "kabo", "Bon importiert", 99, new DateTime(2026, 3, 4), "<bon/>" },
                new object[] { meldung.impr_key_fili, meldung.impr_kasse, meldung.impr_tabelle, meldung.impr_text, meldung.impr_eximp_nr, meldung.impr_datum, meldung.impr_xml });

            // A 30-character status is refused with an error result.
            var zuLang = dienst.SpeicherMeldung(Datenbank.Parameter, 5, 2, 1, new string('x', 30), "17", "kabo", "", 1, DateTime.Now, 0, "");
            Assert.True(zuLang.HatFehler());
        }

        [Fact]
        public void ImexprZaehltDieUnbearbeitetenMeldungen()
        {
            Datenbank.Fuehre("DELETE FROM dbo.impr");
            var dienst = Dienste.Kanal<IImexprService>("ImexprImplementation");
            // With an empty log there is no oldest date, so null is returned.
            Assert.Null(dienst.HoleAeltesteDatum(Datenbank.Parameter));

            // Die Meldungen, die ImprImplementation in impr schreibt, zaehlt die Sicht imexpr.
            var meldungen = Dienste.Kanal<IImprService>("ImprImplementation");
            // There are four messages: two unprocessed F of type 1, one unprocessed OK of type 2
            // and one processed F of type 1 from the year before.
            foreach (var (type, status, datum, bearbeitet) in new[] { (1, "F", new DateTime(2026, 2, 1), 0), (1, "F", new DateTime(2026, 2, 3), 0), (2, "OK", new DateTime(2026, 2, 2), 0), (1, "F", new DateTime(2025, 1, 1), 1) })
            {
                Assert.False(meldungen.SpeicherMeldung(Datenbank.Parameter, 5, 2, (byte)type, status, "17", "kabo", "", 1, datum, (byte)bearbeitet, "").HatFehler());
            }

            // The processed message is counted nowhere: type 1 F shows 2, not 3, and the oldest
            // date is the earliest unprocessed one, not the older processed entry.
            var anzahl = dienst.HoleAnzahl(Datenbank.Parameter);
            Assert.Equal(new[] { "1F2", "2OK1" }, anzahl.Select(x => x.imexpr_type + x.imexpr_status + x.imexpr_anzahl));
            Assert.Equal(new DateTime(2026, 2, 1), dienst.HoleAeltesteDatum(Datenbank.Parameter));
        }
    }
}
