/*
 * Tests that return vouchers to suppliers are built from return positions, stored, numbered and
 * printed, and that their VAT totals add up. HoleAlleFuerParameter builds vouchers for a list of
 * return keys; AktualisiereReports then stores them and advances the returns' supplier status, and
 * a later Drucken request reads the stored voucher back. Daten reseeds the tables on every call
 * and returns the logo path, which the last test compares with the mapper output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class RetourenBelegTests
    {
        /// <summary>Mandant 1 mit Logo und Anschrift, Filialen 10/11, Lieferant 5 (Anschriftart 2), Retouren 1..3 (3 in Filiale 11), Benutzer 7, Option 6003 (Bemerkung drucken).</summary>
        public static string Daten(bool filialweise)
        {
            // The logo file must exist because the voucher returns its bytes; three bytes are
            // enough for the comparison.
            var logo = Path.Combine(Path.GetTempPath(), "elvonex-logo.png");
            File.WriteAllBytes(logo, new byte[] { 1, 2, 3 });
            // Only lief_retouren_filialweise depends on the argument; everything else is seeded
            // the same way.
            Datenbank.Fuehre($@"DELETE FROM dbo.mans; DELETE FROM dbo.mand; DELETE FROM dbo.adre; DELETE FROM dbo.fili; DELETE FROM dbo.lief; DELETE FROM dbo.rvwp; DELETE FROM dbo.rvwb;
                DELETE FROM dbo.benu; DELETE FROM dbo.opti; DELETE FROM dbo.schl;
                INSERT INTO dbo.mand (mand_mandant, mand_kurz) VALUES (1, 'Schuh AG');
                INSERT INTO dbo.mans (mans_mandant, mans_hauswaer, mans_brief_firmenlogo, mans_key_adre) VALUES (1, 'EUR', '{logo}', 900);
                INSERT INTO dbo.adre (adre_key_adre, adre_ansart, adre_name1) VALUES (900, 1, 'Schuh AG Zentrale'), (901, 1, 'Filiale Nord'), (5, 2, 'Lieferant Retourenlager');
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz, fili_key_adre) VALUES (1, 10, 1, 'Nord', 901), (1, 11, 2, 'Sued', NULL);
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_lief, lief_kurz, lief_ansart_retoure, lief_retouren_filialweise) VALUES (1, 5, 4711, 'Leder', 2, {(filialweise ? "true" : "false")});
                INSERT INTO dbo.benu (benu_userid, benu_name, benu_email) VALUES (7, 'Meier', 'meier@schuh.test');
                INSERT INTO dbo.opti VALUES (1, 6003, '', '1', NULL);
                INSERT INTO dbo.rvwp (rvwp_mandant, rvwp_key_rvwp, rvwp_key_agru, rvwp_key_aaus, rvwp_menge, rvwp_key_lief, rvwp_key_fili, rvwp_ek_brutto, rvwp_bemerkung, rvwp_lieferscheinnummer, rvwp_editor)
                    VALUES (1, 1, 100, 1, 2, 5, 10, 10, 'defekt', 'LS2', 7), (1, 2, 100, 1, 1, 5, 10, 20, NULL, 'LS1', 7), (1, 3, 100, 1, 1, 5, 11, 30, NULL, NULL, 7);");
            return logo;
        }

        private static RetourenBelegparameter _Parameter(RetourenReportsart art, RetourenDruckart druckart, params int[] retouren)
        {
            // ReportPfad is the folder the sub-report file name is joined to.
            return new RetourenBelegparameter { Retouren = retouren, Reportsart = art, Druckart = druckart, ReportPfad = "/reports" };
        }

        [Fact]
        public void BelegeWerdenErstelltGespeichertUndAlsGedrucktGekennzeichnet()
        {
            Daten(false);
            var service = new RetourenBelegImplementation();

            // Returns 1 and 2 share supplier and branch, so a Sammeldruck request yields one
            // voucher with both positions.
            var entwurf = service.HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(RetourenReportsart.Festlegen, RetourenDruckart.Sammeldruck, 1, 2));
            var beleg = entwurf.Single();
            Assert.Equal(new[] { 1, 2 }, beleg.Artikel.Select(a => a.RetourenPosNr));
            // Delivery note numbers are joined in sorted order, though return 1 carries LS2.
            Assert.Equal("LS1,LS2", beleg.Lieferscheinnummer);
            // Without branch-wise printing the sender address is the mandant's, while the
            // recipient gets the supplier address of Anschriftart 2.
            Assert.Equal("Schuh AG Zentrale", beleg.Adre.adre_name1);
            Assert.Equal("Lieferant Retourenlager", beleg.Kopf.Adre.adre_name1);
            Assert.Equal(new byte[] { 1, 2, 3 }, beleg.Mandanten.Logo);
            Assert.Equal("defekt", beleg.Artikel[0].Bemerkung);
            Assert.Equal(Path.Combine("/reports", "RetourenSubReportSammeldruckMitTextAusweis.trdx"), beleg.SubReport);

            // Storing assigns retourennummer 1 to the voucher and its positions, numbers the
            // positions 1 and 2 and sets supplier status 3.
            service.AktualisiereReports(Datenbank.Parameter, _Parameter(RetourenReportsart.Festlegen, RetourenDruckart.Sammeldruck, 1, 2), entwurf);
            Assert.False(service.Fehler.HatFehler(), service.Fehler.ToString());
            Assert.Equal("1", beleg.Retourennummer);
            Assert.Equal("Meier", beleg.Artikel[0].Veroeffentlicher);
            // The rvwb row keeps supplier, address kind and print type 2 after a Sammeldruck
            // request.
            Assert.Equal(1L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.rvwb WHERE rvwb_key_rvwb = 1 AND rvwb_retourennummer = '1' AND rvwb_key_lief = 5 AND rvwb_lief_ansart = 2 AND rvwb_druckart = 2")));
            Assert.Equal("1:1:3 1:2:3", string.Join(" ", new RvwpImplementation().HoleRetourenFuer(Datenbank.Parameter, new List<int> { 1, 2 })
                .OrderBy(r => r.rvwp_key_rvwp).Select(r => r.rvwp_retourennummer + ":" + r.rvwp_posnr + ":" + r.rvwp_status_lieferant)));

            var gedruckt = service.HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(RetourenReportsart.Drucken, RetourenDruckart.Einzeln, 1));
            // Read back for printing, the number is padded to eight characters and the stored
            // print type wins over the requested Einzeln.
            Assert.Equal("1       ", gedruckt.Single().Retourennummer);
            Assert.Equal(RetourenDruckart.Sammeldruck, gedruckt.Single().Druckart);
            Assert.Equal(2, gedruckt.Single().Artikel.Count);

            // Printing raises the supplier status of both positions to 4.
            service.AktualisiereReports(Datenbank.Parameter, _Parameter(RetourenReportsart.Drucken, RetourenDruckart.Einzeln, 1), gedruckt);
            Assert.Equal(2L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.rvwp WHERE rvwp_status_lieferant = 4")));
        }

        [Fact]
        public void FilialweiseEinzeldruckUndFehlendeAnschrift()
        {
            Daten(true);
            var service = new RetourenBelegImplementation();

            // With branch-wise printing each return becomes its own voucher sent by its branch;
            // branch 10 has address 901.
            var belege = service.HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(RetourenReportsart.Entwurf, RetourenDruckart.Einzeln, 1, 2, 3));
            Assert.Equal(new[] { 10, 10, 11 }, belege.Select(b => b.KeyAbsender));
            Assert.Equal("Filiale Nord", belege[0].Adre.adre_name1);
            // FilialKurz joins fili_fili 1 and the short name after a slash.
            Assert.Equal(" / 1 Nord", belege[0].FilialKurz);
            Assert.All(belege, b => Assert.True(b.FilialweiseDrucken));
            Assert.Equal("RetourenSubReportEinzeldruck.trdx", Path.GetFileName(belege[0].SubReport));

            // Anschriftart 3 has no address row, so no voucher is built and the error is kept in
            // service.Fehler.
            Datenbank.Fuehre("UPDATE dbo.lief SET lief_ansart_retoure = 3");
            Assert.Empty(service.HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(RetourenReportsart.Entwurf, RetourenDruckart.Einzeln, 1)));
            Assert.True(service.Fehler.HatFehler());
            // An empty return list is an argument error, not an empty result.
            Assert.Throws<ArgumentException>(() => service.HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(RetourenReportsart.Entwurf, RetourenDruckart.Einzeln)));
        }

        [Fact]
        public void StatusLieferantWirdNurErhoeht()
        {
            Daten(false);
            Datenbank.Fuehre("UPDATE dbo.rvwp SET rvwp_status_lieferant = 9 WHERE rvwp_key_rvwp = 2");
            var beleg = new RetourenBeleg { Artikel = new List<RetourenBelegartikel> { new RetourenBelegartikel { KeyRvwp = 1 }, new RetourenBelegartikel { KeyRvwp = 2, StatusLieferant = 9 } } };

            // Status 4 applies to return 1 but not to return 2, which already has 9; the status
            // never goes down.
            Assert.False(new RvwbImplementation().SetzeStatusLieferant(Datenbank.Parameter, beleg, 4).HatFehler());
            Assert.Equal("4 9", string.Join(" ", new RvwpImplementation().HoleRetourenFuer(Datenbank.Parameter, new List<int> { 1, 2 }).OrderBy(r => r.rvwp_key_rvwp).Select(r => r.rvwp_status_lieferant)));
        }

        [Fact]
        public void SummenJeMehrwertsteuersatz()
        {
            // Item 1: 2 × 10 net at 19 % gives 23.80 gross; item 2: 10 at 7 % gives 10.70.
            // Shipping 11.90 and repair 5.95 are gross at 19 %, so 10 and 5 net.
            var beleg = new RetourenBeleg
            {
                Artikel = new List<RetourenBelegartikel>
                {
                    new RetourenBelegartikel { Menge = 2, EkBrutto = 10m, MwstProzent = 19m, KostenMwstProzent = 19m, Versandkosten = 11.9m, VersandkostenMwstProzent = 19m, Reparatur = 5.95m },
                    new RetourenBelegartikel { Menge = 1, EkBrutto = 10m, MwstProzent = 7m, KostenMwstProzent = 19m }
                }
            };
            var summen = new RetourenBelegSummenHelper();

            summen.BerechneSummen(beleg);

            Assert.Equal(new[] { 23.80m, 10.70m }, summen.MwStPositionen.Select(p => p.Brutto));
            Assert.Equal(30m, beleg.GesamtEkNetto);
            Assert.Equal(10m, summen.GesamtVersandkostenNetto);
            Assert.Equal(5m, summen.GesamtReparaturkostenNetto);
            // The gross total adds goods, shipping and repair; the VAT total adds 3.80, 0.70, 1.90
            // and 0.95.
            Assert.Equal(23.80m + 10.70m + 11.90m + 5.95m, summen.GesamtRetourenSummeBrutto);
            Assert.Equal(3.80m + 0.70m + 1.90m + 0.95m, summen.GesamtMwstRetourenSumme);
        }

        [Fact]
        public void KundenanschreibenDatenMitLogoDateiname()
        {
            var logo = Daten(false);
            Datenbank.Fuehre("UPDATE dbo.rvwp SET rvwp_gutschriftswert = 25 WHERE rvwp_key_rvwp = 2");
            var filter = Filterkriterium.FilterkriterienFuer(Filtertyp.PosServer, Operator.Gleich, "rvwp_key_rvwp", 2);

            // Both mapper variants must yield the credit value set above and the logo path
            // returned by Daten.
            foreach (var mapper in new ElvoNex.Datenzugriff.IRetourenKundenanschreibenMapper[] { new ElvoNex.Datenzugriff.RetourenKundenanschreibenMapper(), new ElvoNex.Datenzugriff.RetourenKundenanschreibenEncMapper() })
            {
                var daten = mapper.HoleAlleFuerFilter(Datenbank.Parameter, filter).Single();
                Assert.Equal(25m, daten.Gutschriftswert);
                Assert.Equal(logo, daten.LogoDateiname);
            }
        }
    }
}
