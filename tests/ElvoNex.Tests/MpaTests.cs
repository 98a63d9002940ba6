/*
 * Tests the marketplace price campaign service against a real database. Each test starts from the
 * same seeded article, stock, marketplace and price rows, then drives the service in the order the
 * application uses it. A header is saved first, which assigns its key. Filling then derives
 * positions from the header's JSON filter. Prices are calculated and adopted last. Results are
 * checked both through the service's return values and by querying the tables directly with
 * `Datenbank.Skalar`. The closing tests cover the reduction matrix store, the filter-to-SQL
 * builder and the sort-string converter on their own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ElvoNex.Implementationen;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Marktplatzpreis-Aktionen: Artikel 100 (SN, 123456) mit VK 100 und EK brutto 40 / netto 32, Bestand 2 in Filiale 7 (6 verkauft)
    /// und 5 in Filiale 8, auf den Marktplaetzen 1 Zalando (gelistet, Marktplatzpreis 95) und 2 Otto. Der Filter nimmt SN und Filiale 7.
    /// </summary>
    [Collection("Datenbank")]
    public class MpaTests
    {
        /// <summary>
        /// Because of this filter, article 200 (group BO) and the 5 units in branch 8 never reach a
        /// position, so every sum below counts only branch 7's stock of 2 per marketplace.
        /// </summary>
        private const string _Filter = "{\"Filter\":[{\"Tabellenfeld\":\"agru_warengrp\",\"Operator\":\"=\",\"Wert\":\"SN\"},{\"Tabellenfeld\":\"abes_key_fili\",\"Operator\":\"IN\",\"Wert\":\"7\"}]}";
        /// <summary>
        /// The start lies ten days ahead so that a header built from it counts as not expired. The
        /// `mppr` assertion later depends on the same offset (`CURRENT_DATE + 10`).
        /// </summary>
        private static readonly DateTime _Von = DateTime.Today.AddDays(10);
        private static readonly ServerParameter _P = Datenbank.Parameter;
        /// <summary>
        /// xUnit creates a fresh test-class instance for every test, so this field and the
        /// constructor's reset run anew each time.
        /// </summary>
        private readonly MpaAktionImplementation _Service = new MpaAktionImplementation();

        public MpaTests()
        {
            // Clears every table the service touches and reseeds them. Key, number and status
            // assertions therefore start from an empty state, which holds only because the
            // collection keeps these tests from running in parallel.
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.arvk; DELETE FROM dbo.arek; DELETE FROM dbo.abes; DELETE FROM dbo.mapl; DELETE FROM dbo.ampl;
DELETE FROM dbo.mppr; DELETE FROM dbo.mpak; DELETE FROM dbo.mpap; DELETE FROM dbo.makro; DELETE FROM dbo.opti; DELETE FROM dbo.schl;
INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_warengrp) VALUES (1, 100, '123456', 'SN'), (1, 200, '654321', 'BO');
INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe, aaus_nos_aktiv) VALUES (1, 100, 1, 'SW', true), (1, 200, 1, 'BR', false);
INSERT INTO dbo.arvk (arvk_mandant, arvk_key_agru, arvk_key_aaus, arvk_pos_ref, arvk_key_fili, arvk_ab, arvk_vk_soll, arvk_vk_redu)
  VALUES (1, 100, 1, 10, 0, '2020-01-01', 100, 0), (1, 200, 1, 10, 0, '2020-01-01', 150, 0);
INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_netto, arek_brutto) VALUES (1, 100, 1, 10, '2020-01-01', 32, 40);
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_verkauft)
  VALUES (1, 7, 100, 1, 3, 2, 6), (1, 8, 100, 1, 3, 5, 0), (1, 7, 200, 1, 3, 4, 0);
INSERT INTO dbo.mapl VALUES (1, 'Zalando'), (2, 'Otto');
INSERT INTO dbo.ampl VALUES (1, 100, 1, 1);
INSERT INTO dbo.mppr (mppr_mandant, mppr_key_mapl, mppr_key_agru, mppr_key_aaus, mppr_vk_preis, mppr_von) VALUES (1, 1, 100, 1, 95, '2020-01-01')");
        }

        private static Mpak _NeuerKopf()
        {
            // The end is set 30 days and 10 hours after the start, so `KoepfeBekommen…` can show
            // that saving moves it to the last second of that day.
            return new Mpak { Status = ElementStatus.Neu, mpak_mandant = 1, mpak_von = _Von, mpak_bis = _Von.AddDays(30).AddHours(10), mpak_filter = _Filter };
        }

        /// <summary>Legt eine Aktion an und fuellt ihre Positionen (Artikel 100 auf beiden Marktplaetzen).</summary>
        private Mpak _GefuellteAktion()
        {
            var kopf = _NeuerKopf();
            // Saving writes the generated key back into `kopf`, and the filling call reads that
            // key.
            _Service.SpeichereKopf(_P, kopf);
            // Filling the positions happens as a side effect of requesting the sum, which is why a
            // sum call stands here.
            Assert.False(_Service.HolePreismodulArtikelSumme(_P, kopf).HatFehler());
            return kopf;
        }

        private IList<MpaPreismodulArtikel> _Positionen(Mpak kopf)
        {
            // Page 1 with no column definitions and an empty sort string returns the stored
            // positions without further shaping.
            return _Service.HolePreismodulArtikel(_P, kopf, 1, new List<Ferg>(), "").Daten;
        }

        [Fact]
        public void KoepfeBekommenSchluesselUndNummerUndWerdenNachAblaufGetrennt()
        {
            // The first header on an empty table gets "1,1" as its inserted key, and the second
            // gets "2,2".
            Assert.Equal("1,1", _Service.SpeichereKopf(_P, _NeuerKopf()).EingefuegterSchluessel);
            var alt = _NeuerKopf();
            alt.mpak_von = DateTime.Today.AddDays(-30);
            alt.mpak_bis = DateTime.Today.AddDays(-1);
            Assert.Equal("2,2", _Service.SpeichereKopf(_P, alt).EingefuegterSchluessel);

            // The stored end is the header's end day at 23:59:59, not the 10:00 that was passed
            // in.
            Assert.Equal(_Von.AddDays(30).AddHours(23).AddMinutes(59).AddSeconds(59), _Service.HoleKopfFuer(_P, 1).mpak_bis);
            // Only the header ending yesterday is expired, so each list holds exactly one header.
            Assert.Equal(1, _Service.HoleAlleNichtAbgelaufeneAktionen(_P).Single().mpak_key_mpak);
            Assert.Equal(2, _Service.HoleAlleAbgelaufeneAktionen(_P).Single().mpak_key_mpak);
            // Deleting the expired header empties the expired list.
            Assert.False(_Service.LoescheKopf(_P, alt).HatFehler());
            Assert.Empty(_Service.HoleAlleAbgelaufeneAktionen(_P));
        }

        [Fact]
        public void SpeichereAktionSchreibtKopfMitStatus5UndPositionenMitSeinemSchluessel()
        {
            var kopf = _NeuerKopf();
            var position = new MpaPreismodulArtikel { Status = ElementStatus.Neu, mpap_mandant = 1, mpap_key_mpap = 50, mpap_key_agru = 100, mpap_key_aaus = 1, mpap_key_mapl = 2, mpap_vk_neu = 77 };

            // A header with status Neu and a position that already carries its own key (50) are
            // saved together in one call.
            Assert.False(_Service.SpeichereAktion(_P, new MarktplatzPreiseAktion { Kopf = kopf, Positionen = new List<MpaPreismodulArtikel> { position } }).HatFehler());

            Assert.Equal(5, Convert.ToInt32(Datenbank.Skalar("SELECT mpak_status FROM dbo.mpak")));
            // The position row carries the header key assigned during the same save, which is read
            // back from the `kopf` object.
            Assert.Equal(kopf.mpak_key_mpak, Convert.ToInt32(Datenbank.Skalar("SELECT mpap_key_mpak FROM dbo.mpap WHERE mpap_key_mpap = 50 AND mpap_vk_neu = 77")));
        }

        [Fact]
        public void DieSummeFuelltDiePositionenAusDemFilterUndDieListeZeigtSieSortiert()
        {
            var kopf = _NeuerKopf();
            _Service.SpeichereKopf(_P, kopf);

            var summe = _Service.HolePreismodulArtikelSumme(_P, kopf).SummenAlleArtikel;
            // Stock is 4 because each of the two marketplace positions carries branch 7's stock of
            // 2.
            Assert.Equal(4, summe.mpap_bestand);
            // The calculation equals VK 100 divided by gross EK 40.
            Assert.Equal(2.5m, summe.mpap_kalkulation);
            Assert.Equal(5, Convert.ToInt32(Datenbank.Skalar("SELECT mpak_status FROM dbo.mpak")));

            var ferg = new List<Ferg> { new Ferg { ferg_listenreferenz = 1 }, new Ferg { ferg_listenreferenz = 5 } };
            // Column references 1 and 5 and sort code "130" select the list shape, and Zalando is
            // expected first.
            var liste = _Service.HolePreismodulArtikel(_P, kopf, 1, ferg, "130");
            Assert.Equal(new[] { "Zalando", "Otto" }, liste.Daten.Select(x => x.mapl_bezeichnung));
            var zalando = liste.Daten[0];
            Assert.Equal("123456", zalando.agru_anr);
            // The sell-through of 75 comes from 6 sold out of 8 (6 sold plus 2 in stock). The
            // marketplace VK of 95 is the seeded `mppr` price for Zalando.
            Assert.Equal(new decimal?[] { 100, 40, 95, 2, 75, 112.5m }, new decimal?[] { zalando.mpap_vk_akt, zalando.mpap_ek_brutto, zalando.mpap_vk_mp, zalando.mpap_bestand, zalando.mpap_aq_prozent, zalando.mpap_prof_prozent });
            // Otto has no `mppr` row, so it has no marketplace price.
            Assert.Null(liste.Daten[1].mpap_vk_mp);

            // With option 26 set to '1', the calculation changes to 3.13, which matches 100 / 32
            // (the net EK) = 3.125 rounded to two places.
            Datenbank.Fuehre("INSERT INTO dbo.opti VALUES (1, 26, '', '1', NULL)");
            Assert.Equal(3.13m, _Service.HolePreismodulArtikelSumme(_P, kopf).SummenAlleArtikel.mpap_kalkulation);
        }

        [Fact]
        public void PositionenAusserhalbDerAqFallenHerausUndOhnePositionenKommtEinFehler()
        {
            var kopf = _NeuerKopf();
            // A lower sell-through bound of 80 excludes the only article, whose rate is 75.
            kopf.mpak_aq_von = 80;
            _Service.SpeichereKopf(_P, kopf);

            Assert.Equal("Es wurden keine Artikel der Aktion gefunden.", _Service.HolePreismodulArtikelSumme(_P, kopf).Fehler.ToString());
            // A filling that finds nothing writes no `mpap` rows.
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.mpap"));
        }

        [Fact]
        public void EinEinzelnerArtikelWirdNeuGefuelltUndNichtGelisteteMarktplaetzeFallenWeg()
        {
            var kopf = _GefuellteAktion();
            // The flag is set only on the object and passed to the single-article refill, not
            // saved with the header.
            kopf.mpak_aktive_artikel_in_mapl = true;

            Assert.False(_Service.SpeichereNeuePreisModulFuerEinzelnenArtikel(_P, kopf, 100).HatFehler());

            var artikel = _Service.HolePreismodulFurEinzelnenArtikel(_P, kopf, new List<Ferg>(), "", 100).Daten;
            // Only marketplace 1 has an `ampl` listing for article 100, so Zalando stays active
            // and Otto receives a dropped date.
            Assert.Null(artikel.Single(x => x.mpap_key_mapl == 1).mpap_weggefallen_am);
            Assert.NotNull(artikel.Single(x => x.mpap_key_mapl == 2).mpap_weggefallen_am);
            // The dropped Otto position no longer counts, so the stock sum falls from 4 to 2.
            Assert.Equal(2, _Service.HolePreismodulArtikelSumme(_P, kopf).SummenAlleArtikel.mpap_bestand);
        }

        [Fact]
        public void MarktplatzpreisePauschalUeberDieMatrixUndEntfernt()
        {
            var kopf = _GefuellteAktion();
            var positionen = _Positionen(kopf);

            var pauschal = _Service.BerechneMarkplatzPreiseFuerSummenansicht(_P, new MarktplatzPreiseAktion
            {
                Kopf = kopf, Positionen = positionen,
                PreisBerechnung = new MarktplatzPreisBerechnung { ReduzierungsArt = MarktplatzVkReduzierungsArt.Prozent, WertPreisSenkung = 20 }
            }).SummenAlleArtikel;
            // A 20 % cut turns 100 into 80 per unit, and 80 × 4 units = 320. The new calculation
            // is 80 / 40 = 2.
            Assert.Equal(320m, pauschal.mpap_vk_neu);
            Assert.Equal(2m, pauschal.mpap_neu_kalkulation);

            // No positions are passed here. The sum still covers 4 units: the current VK of 100
            // falls into the 0–150 band, 10 % off gives 90, and 90 × 4 = 360.
            var nachVkAkt = _Service.BerechneMarkplatzPreiseFuerSummenansicht(_P, new MarktplatzPreiseAktion
            {
                Kopf = kopf,
                PreisBerechnung = new MarktplatzPreisBerechnung { VkAktVerwenden = true, MatrixListe = new List<PreisAenderungsMatrix> { new PreisAenderungsMatrix { Von = 0, Bis = 150, Reduzierung = 10 } } }
            }).SummenAlleArtikel;
            Assert.Equal(360m, nachVkAkt.mpap_vk_neu);

            var matrix = _Service.BerechneMarkplatzPreise(_P, new MarktplatzPreiseAktion
            {
                Kopf = kopf, Positionen = positionen,
                PreisBerechnung = new MarktplatzPreisBerechnung
                {
                    AbverkaufsquoteVerwenden = true,
                    MatrixListe = new List<PreisAenderungsMatrix> { new PreisAenderungsMatrix { Von = 0, Bis = 50, Reduzierung = 10 }, new PreisAenderungsMatrix { Von = 50, Bis = 100, Reduzierung = 30 } }
                }
            });
            // Matrix by sell-through: 75 lies in the 50–100 band, so 30 % off 100 gives 70 for
            // both positions.
            Assert.Equal(new decimal?[] { 70, 70 }, matrix.Inhalt.Positionen.Select(x => x.mpap_vk_neu));

            var entfernt = _Service.BerechneMarkplatzPreise(_P, new MarktplatzPreiseAktion
            {
                Kopf = kopf, Positionen = positionen.Take(1).ToList(),
                PreisBerechnung = new MarktplatzPreisBerechnung { ReduzierungsArt = MarktplatzVkReduzierungsArt.ReduzierungVkMerkmalsArtikel }
            });
            // This reduction type clears the new price of the single position passed in.
            Assert.Null(entfernt.Inhalt.Positionen.Single().mpap_vk_neu);
            // Only one stored position still holds 70, which shows that `BerechneMarkplatzPreise`
            // writes its results to `mpap` and that the removal touched only the position passed
            // in.
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.mpap WHERE mpap_vk_neu = 70"));
        }

        [Fact]
        public void NurAbweichendeNeuePreiseWerdenAlsMarktplatzpreiseUebernommen()
        {
            var kopf = _GefuellteAktion();
            var zalando = _Positionen(kopf).Single(x => x.mpap_key_mapl == 1);
            zalando.mpap_vk_neu = 95;
            // Updating a single position stores its new price, and here the new price equals the
            // existing marketplace price of 95.
            Assert.True(_Service.AktualisierePreiseFuerEinenArtikel(_P, zalando).Erfolgreich());
            // Adoption refuses when no new price differs from the current marketplace price.
            Assert.Equal("Es wurde kein neuer Marktplatzpreis eingegeben, der vom bisherigen abweicht.", _Service.SpeichereMarktplatzpreise(_P, kopf).ToString());

            zalando.mpap_vk_neu = 85;
            // With 85, the new calculation is 85 / 40 = 2.125, rounded to 2.13.
            Assert.Equal(2.13m, _Service.AktualisierePreiseFuerEinenArtikel(_P, zalando).Inhalt.mpap_neu_kalkulation);
            Assert.False(_Service.SpeichereMarktplatzpreise(_P, kopf).HatFehler());

            // The adopted price covers the header's period: from today + 10 to the end day today +
            // 40.
            Assert.Equal(85m, Datenbank.Skalar("SELECT mppr_vk_preis FROM dbo.mppr WHERE mppr_key_mapl = 1 AND mppr_von = CURRENT_DATE + 10 AND mppr_bis = CURRENT_DATE + 40"));
            // After adoption the header has status 7 and an adoption date.
            Assert.Equal(1L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.mpak WHERE mpak_status = 7 AND mpak_uebernahmedatum IS NOT NULL"));
        }

        [Fact]
        public void DerCsvExportSchreibtDieSichtbarenSpaltenInDenTransferordner()
        {
            // A unique temporary folder keeps runs from colliding, and the `finally` block removes
            // it.
            var ordner = Path.Combine(Path.GetTempPath(), "elvonex-" + Guid.NewGuid().ToString("N"));
            // Option 5002 supplies the transfer folder, and option 189 supplies the mask that
            // turns article number 123456 into 123-456.
            Datenbank.Fuehre($"INSERT INTO dbo.opti VALUES (1, 5002, '', '{ordner}', NULL), (1, 189, '', '###-###', NULL)");
            var kopf = _GefuellteAktion();
            var ferg = new[] { 1, 5, 9, 16 }.Select(x => new Ferg { ferg_listenreferenz = (short)x, ferg_sichtbar = true }).ToList();
            // Column 14 is added without the visible flag.
            ferg.Add(new Ferg { ferg_listenreferenz = 14 });
            try
            {
                var datei = _Service.HoleAllePreismodulArtikelAlsCsvFuerExport(_P, kopf, ferg, "129").Inhalt;

                Assert.Equal(Path.Combine(ordner, "Marktplatzpreise", "Marktplatzpreise.csv"), datei);
                // The file starts with a header line, uses semicolons and comma decimals, and with
                // sort code "129" lists Otto before Zalando.
                Assert.Equal(new[] { "Artikelnummer;Marktplatz;VK akt.", "123-456;Otto;100,00", "123-456;Zalando;100,00" }, File.ReadAllLines(datei));
            }
            finally
            {
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void DieReduzierungsmatrixHatJeTypEineVorgabeUndBehaeltDieGespeicherte()
        {
            var matrix = new MpaReduzierungsMatrixImplementation();
            // Without stored rows, each matrix type loads a single default row, and the default
            // differs by type.
            Assert.Equal(100m, matrix.LadeListe(_P, ReduzierungsMatrixTyp.MarktplatzEk).Single().Bis);
            Assert.Equal(-9999.99m, matrix.LadeListe(_P, ReduzierungsMatrixTyp.Standard).Single().Von);

            var liste = new ObservableCollection<PreisAenderungsMatrix> { new PreisAenderungsMatrix { Von = 0, Bis = 50, Reduzierung = 10 } };
            Assert.False(matrix.SpeicherListe(_P, liste, ReduzierungsMatrixTyp.MarktplatzEk).HatFehler());
            // Once a list is saved for a type, the service returns that list instead of the
            // default.
            Assert.Equal(10m, _Service.HoleReduzierungsMatrixListe(_P, ReduzierungsMatrixTyp.MarktplatzEk).Single().Reduzierung);
        }

        [Fact]
        public void FilterUndSortierungWerdenZuSqlTeilen()
        {
            var kopf = new Mpak
            {
                Nos = MpakNos.Inaktiv, mpak_profitability_von = 5,
                mpak_filter = "{\"Filter\":[{\"Tabellenfeld\":\"abes_key_fili\",\"Operator\":\"IN\",\"Wert\":\"7,8\"},{\"Tabellenfeld\":\"mapl_key_mapl\",\"Operator\":\"=\",\"Wert\":2}]}"
            };
            var ersteller = new MpaArtikelParameterErsteller();

            // With `false`, the profitability lower bound is not taken over.
            var parameter = ersteller.ErstelleParameterAus(kopf, false);
            // Inactive NOS becomes `aaus_nos_aktiv = '0'`. The branch filter goes into its own
            // part. The marketplace filter appears in the general WHERE part and again as an
            // `ampl_key_mapl` condition.
            Assert.Equal(new[] { " AND aaus_nos_aktiv = '0' AND mapl_key_mapl = 2", " AND abes_key_fili IN (7,8)", " AND ampl_key_mapl = 2" },
                         new[] { parameter.Where, parameter.AbesFili, parameter.AmplStatement });
            Assert.Null(parameter.ProfVon);
            Assert.Equal(5m, ersteller.ErstelleParameterAus(kopf, true).ProfVon);
            // A filter without a marketplace condition produces no `ampl` part.
            Assert.Null(ersteller.ErstelleParameterAus(new Mpak { mpak_filter = _Filter }, false).AmplStatement);
            // Entries of a nested OR filter list are joined with OR inside parentheses.
            Assert.Equal(" AND (ampl_key_mapl = 1 OR ampl_key_mapl = 2)", ersteller.ErstelleParameterAus(new Mpak { mpak_filter =
                "{\"Filter\":[{\"FilterListe\":[{\"Filtertyp\":\"Oder\",\"Tabellenfeld\":\"mapl_key_mapl\",\"Wert\":1},{\"Tabellenfeld\":\"mapl_key_mapl\",\"Wert\":2}]}]}" }, false).AmplStatement);

            var sortierung = new MpaPreissortierungStringWandler();
            // Every expected string ends with `agru_anr`. With columns given, "130,45" sorts
            // `mapl_bezeichnung` descending first, while "119" adds no column.
            Assert.Equal("ORDER BY agru_anr", sortierung.WandleSortierString(new List<string>(), "130"));
            Assert.Equal("ORDER BY mapl_bezeichnung DESC, agru_anr", sortierung.WandleSortierString(new[] { "mapl_bezeichnung" }, "130,45"));
            Assert.Equal("ORDER BY agru_anr", sortierung.WandleSortierString(new[] { "mapl_bezeichnung" }, "119"));
        }
    }
}
