/*
 * Runs the module-factory tasks through Program.FuehreTaskAus against a local HTTP stub and the
 * database. The tasks covered are the export of newly created articles, the shop-window import,
 * the shop-window export for both shop kinds, the EP task with its mapper selection and the order
 * filter. _StarteWebservice records each request as method, path with query and body in a shared
 * static queue, which tests drain before starting a task. It answers with a fixed article list or
 * an empty JSON object, and the tests check exit code 0, the recorded requests and the resulting
 * rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Server;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>Die Tasks der Modulfabrik (Export manueller Artikel, Schaufenster-Import, EP) gegen einen Webservice auf 127.0.0.1.</summary>
    [Collection("Datenbank")]
    public class ModulTaskTests
    {
        /// <summary>
        /// Static, so the listener thread and the test share it; it outlives a single test, hence
        /// the draining loops.
        /// </summary>
        private static readonly ConcurrentQueue<string> _Anfragen = new ConcurrentQueue<string>();

        /// <summary>Der Webservice des Shops: merkt sich "METHODE Pfad Inhalt" und liefert einen Schaufensterartikel (Key 77, EAN 4000000000011).</summary>
        private static HttpListener _StarteWebservice()
        {
            var listener = new HttpListener();
            // The tasks' requests arrive under this prefix, as the asserted /shop/ paths show;
            // only one listener can hold the port, which the shared collection keeps serial.
            listener.Prefixes.Add("http://127.0.0.1:20181/shop/");
            listener.Start();
            // The loop ends when Stop makes GetContext throw or IsListening turns false; as a
            // background thread it cannot keep the process alive.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext kontext;
                    try { kontext = listener.GetContext(); } catch { return; }
                    string inhalt;
                    // The body is read completely before logging so tests can search POST
                    // payloads.
                    using (var leser = new StreamReader(kontext.Request.InputStream)) { inhalt = leser.ReadToEnd(); }
                    _Anfragen.Enqueue(kontext.Request.HttpMethod + " " + kontext.Request.Url.PathAndQuery + " " + inhalt);
                    // Paths ending in SchaufensterArtikel get one article (key 77 with one EAN);
                    // every other path gets an empty JSON object.
                    var antwort = Encoding.UTF8.GetBytes(kontext.Request.Url.AbsolutePath.EndsWith("SchaufensterArtikel")
                        ? "{\"ArtikelListe\":[{\"Key\":77,\"Eans\":[\"4000000000011\"]}]}" : "{}");
                    kontext.Response.OutputStream.Write(antwort, 0, antwort.Length);
                    kontext.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void DerExportSchicktDieManuellAngelegtenArtikelAnDenWebservice()
        {
            Datenbank.Fuehre("DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.lief; DELETE FROM dbo.task");
            // The last run was three days ago: article 300, created one day ago, is newer, and
            // article 301 from 2020 is not.
            Datenbank.Fuehre("INSERT INTO dbo.task (task_key_task, task_name, task_letzteausfuehrung) VALUES (1, 'ARTMAN_EXPORT_MANUELLER_ARTIKEL', now() - interval '3 days')");
            Datenbank.Fuehre("INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'Lloyd')");
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_warengrp, agru_key_lief, agru_anlagedatum) VALUES (1, 300, '120', 5, now() - interval '1 day'), (1, 301, '130', 5, '2020-01-01')");
            Datenbank.Fuehre("INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 300, 1, 'rot'), (1, 301, 1, 'blau')");
            using (var webservice = _StarteWebservice())
            {
                // Drops requests left over from earlier tests.
                while (_Anfragen.TryDequeue(out _)) { }
                // The task must exit with 0 and send exactly one POST for client 1 whose body
                // holds article 300, its supplier short name and colour, but not the colour of
                // article 301.
                Assert.Equal(0, Program.FuehreTaskAus("ARTMAN_EXPORT_MANUELLER_ARTIKEL"));
                var anfrage = _Anfragen.Single();
                Assert.StartsWith("POST /shop/ManuelleArtikel?mandant=1 ", anfrage);
                Assert.Contains("300", anfrage);
                Assert.Contains("Lloyd", anfrage);
                Assert.Contains("rot", anfrage);
                Assert.DoesNotContain("blau", anfrage);
            }
            // After a successful run the task's last-run time is moved to the present.
            Assert.Equal(true, Datenbank.Skalar("SELECT task_letzteausfuehrung > now() - interval '1 minute' FROM dbo.task"));
        }

        [Fact]
        public void DerSchaufensterImportUebernimmtDieEansUndOrdnetDieArtikelZu()
        {
            Datenbank.Fuehre("DELETE FROM dbo.sarz; DELETE FROM dbo.agru; DELETE FROM dbo.aean; DELETE FROM dbo.opti WHERE opti_option = 5300");
            // Option 5300 holds the last import time as text in dd.MM.yyyy HH:mm:ss.
            Datenbank.Fuehre("INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 5300, '25.01.2025 10:00:00')");
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru) VALUES (1, 400), (1, 401)");
            // Only article 400's EAN matches the one the stub returns.
            Datenbank.Fuehre("INSERT INTO dbo.aean (aean_mandant, aean_key_agru, aean_key_aaus, aean_pos_ref, aean_ean13) VALUES (1, 400, 1, 1, '4000000000011'), (1, 401, 1, 1, '4000000000028')");
            using (var webservice = _StarteWebservice())
            {
                while (_Anfragen.TryDequeue(out _)) { }
                Assert.Equal(0, Program.FuehreTaskAus("ARTMAN_SCHAUFENSTER_IMPORT"));
                // The stored time is sent as the seit query in sortable format, with the colons
                // escaped as %3A.
                Assert.StartsWith("GET /shop/SchaufensterArtikel?mandant=1&seit=2025-01-25T10%3A00%3A00", _Anfragen.Single());
                // The first run saved a new time; the second run must send exactly that value,
                // parsed here with the same format.
                var gespeichert = DateTime.ParseExact((string)Datenbank.Skalar("SELECT opti_wert FROM dbo.opti WHERE opti_option = 5300"), "dd.MM.yyyy HH:mm:ss", null);
                Assert.Equal(0, Program.FuehreTaskAus("ARTMAN_SCHAUFENSTER_IMPORT"));
                Assert.Contains("seit=" + Uri.EscapeDataString(gespeichert.ToString("s")), _Anfragen.Last());
            }
            // The stub's article key and EAN land in sarz; article 400 is flagged as a shop-window
            // article and 401 is not.
            Assert.Equal("77 4000000000011", Datenbank.Skalar("SELECT sarz_key_wart || ' ' || sarz_ean FROM dbo.sarz"));
            Assert.Equal(true, Datenbank.Skalar("SELECT agru_schaufensterartikel FROM dbo.agru WHERE agru_key_agru = 400"));
            Assert.Equal(false, Datenbank.Skalar("SELECT agru_schaufensterartikel FROM dbo.agru WHERE agru_key_agru = 401"));
            Assert.NotEqual("25.01.2025 10:00:00", Datenbank.Skalar("SELECT opti_wert FROM dbo.opti WHERE opti_option = 5300"));
        }

        [Fact]
        public void DerSchaufensterExportLaeuftFuerBeideShopartenBisZumSelect()
        {
            // Each run uses its own transfer folder, deleted after the loop.
            var transfer = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "elvonex-sfx-" + System.Guid.NewGuid().ToString("N"))).FullName;
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option IN (5002, 9400, 5301); DELETE FROM dbo.mans; DELETE FROM dbo.shop; DELETE FROM dbo.shar; DELETE FROM dbo.task");
            // Option 5002 receives the transfer folder path, and 9400 and 5301 are set to 1.
            Datenbank.Fuehre($"INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 5002, '{transfer}'), (1, 9400, '1'), (1, 5301, '1')");
            // The shar and shop rows cover both shop kinds, one per export task.
            Datenbank.Fuehre("INSERT INTO dbo.mans (mans_mandant, mans_ilnummer) VALUES (1, '4012345000009'); INSERT INTO dbo.shar VALUES (1, 'Schuhe.de'), (2, 'ElvoNexSF'); INSERT INTO dbo.shop VALUES (1, 11, 1), (1, 12, 2)");
            // stderr is swapped for a StringWriter for each task and restored in finally, so a
            // failing assertion cannot leave the console redirected.
            var konsole = System.Console.Error;
            foreach (var task in new[] { "ARTMAN_SCHAUFENSTER_EXPORT", "ARTMAN_ELVONEX_SCHAUFENSTER_EXPORT" })
            {
                var log = new StringWriter();
                System.Console.SetError(log);
                try { Assert.Equal(0, Program.FuehreTaskAus(task)); } finally { System.Console.SetError(konsole); }
                // Der SELECT des Exports ist T-SQL (#tmp-Tabellen): PostgreSQL stoppt dort mit einem Syntaxfehler (42601).
                Assert.Contains("42601", log.ToString());
                // The run must also not fail with a NullReferenceException before reaching the
                // SELECT.
                Assert.DoesNotContain("NullReferenceException", log.ToString());
            }
            Directory.Delete(transfer, true);

            // ohne Transferpfad scheitert der Export: seine Ausfuehrung wird nicht gespeichert
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 5002");
            // The exit code stays 0 despite the failure, so only the task table reveals it.
            Assert.Equal(0, Program.FuehreTaskAus("ARTMAN_SCHAUFENSTER_EXPORT"));
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.task WHERE task_key_task = 4 AND task_letzteausfuehrung IS NOT NULL"));
        }

        [Fact]
        public void DieFabrikErzeugtDenEpTaskUndJeNachOption5010DenMapper()
        {
            // Without options 5010 and 5064 the EP task runs and the factory returns the plain
            // order mapper.
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option IN (5010, 5064)");
            Assert.Equal(0, Program.FuehreTaskAus("ARTMAN_EP_BEARBEITEN"));
            Assert.IsType<LieferantenBestellungMapper>(ArtikelverwaltungFabrik.Erzeuge<ILieferantenBestellungMapper>(Datenbank.Parameter, null));
            // Setting 5010 to 1 makes the factory return the Enc details mapper; the option is
            // deleted again so later tests see the default.
            Datenbank.Fuehre("INSERT INTO dbo.opti (opti_mandant, opti_option, opti_wert) VALUES (1, 5010, '1')");
            Assert.IsType<LieferantenBestellungDetailsEncMapper>(ArtikelverwaltungFabrik.Erzeuge<ILieferantenBestellungDetailsMapper>(Datenbank.Parameter, null));
            Datenbank.Fuehre("DELETE FROM dbo.opti WHERE opti_option = 5010");
        }

        [Fact]
        public void DieBestellungenFiltern()
        {
            Datenbank.Fuehre("DELETE FROM dbo.bkop; DELETE FROM dbo.bpag; DELETE FROM dbo.agru");
            Datenbank.Fuehre("INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr) VALUES (1, 10, 5, 'A-10'), (1, 11, 5, 'A-11')");
            Datenbank.Fuehre("INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr) VALUES (1, 500, 'X100'), (1, 501, 'Y200')");
            // Order 10 has 2 ordered and 0 received; order 11 has 2 of 2 received.
            Datenbank.Fuehre("INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_agru, bpag_key_aaus, bpag_key_fili, bpag_pos_ref, bpag_menge, bpag_eing_menge)"
                + " VALUES (1, 10, 1, 500, 1, 1, 1, 2, 0), (1, 11, 1, 501, 1, 1, 1, 2, 2)");
            var mapper = new LieferantenBestellungMapper();
            // With the boolean false only order 10 comes back, with or without the X% pattern;
            // with true and an A-% pattern order 11 is included as well.
            Assert.Equal(new[] { 10 }, mapper.LadeAlleBestellungenFuerFilter(Datenbank.Parameter, 0, null, "%", "X%", "%", false, "%", "%", 0).Select(x => x.bkop_bestnr));
            Assert.Equal(new[] { 10 }, mapper.LadeAlleBestellungenFuerFilter(Datenbank.Parameter, 0, null, "%", "%", "%", false, "%", "%", 0).Select(x => x.bkop_bestnr));
            Assert.Equal(new[] { 10, 11 }, mapper.LadeAlleBestellungenFuerFilter(Datenbank.Parameter, 0, null, "%", "%", "%", true, "A-%", "%", 0).Select(x => x.bkop_bestnr));
            // Loading by a list of order numbers returns the matching order with its
            // Auftragsnummer.
            Assert.Equal("A-11", mapper.LadeBestellungenFuer(Datenbank.Parameter, new List<int> { 11 }).Single().bkop_Auftragsnr);
        }
    }
}
