/*
 * Tests the NOS reorder flow: loading order suggestions from stock against min and max, rounded to
 * packaging units, and then booking them as orders. `Grunddaten` seeds branches, suppliers,
 * articles, sizes, purchase prices and stock so that the suggestions described in its comment come
 * out exactly. `_Lade` runs the loader, checks it, and turns its JSON result into `NosmArtikel`
 * objects. Booking tests feed that output straight into `NosmBuchungImplementation`, so the load
 * must succeed before booking can be checked. The `nosm` settings per supplier control rounding
 * direction and whether each branch gets its own order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Buchungen;
using ElvoNex.Tools;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class NosmTests
    {
        // Artikel 100 (Hersteller 5, VPE 6, abrunden): Bestand 1, Min 2, Max 10 -> 9 -> 6; Groesse 4 ueber Min -> kein Vorschlag.
        // Artikel 102 (Hersteller 6, VPE 4, nosm aufrunden): Bestand 0 + Dispo 1, Min 1, Max 5 -> 4 passt; Filiale 11: 0 -> 5 -> 8.
        internal static void Grunddaten()
        {
            // Clears the booking tables (`bkop`, `bpar`, `bpag`) together with the master data, so
            // order numbers and counts start fresh. Only supplier 6 has a `nosm` row, which sets
            // rounding up.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.fili; DELETE FROM dbo.lief; DELETE FROM dbo.grps;
                DELETE FROM dbo.abes; DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.arek; DELETE FROM dbo.nosm; DELETE FROM dbo.nose; DELETE FROM dbo.nosl;
                DELETE FROM dbo.aean; DELETE FROM dbo.ferg; DELETE FROM dbo.opti; DELETE FROM dbo.akek; DELETE FROM dbo.akez;
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 10, 'F10'), (1, 11, 11, 'F11');
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'LiefA'), (1, 6, 'LiefB');
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg, agru_key_lief, agru_vpe1) VALUES (1, 100, '100', 'G1', 5, 6), (1, 102, '102', 'G1', 6, 4);
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_nos_aktiv) VALUES (1, 100, 1, false), (1, 102, 1, false);
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'G1', 3, '38'), (1, 'G1', 4, '39');
                INSERT INTO dbo.nosm (nosm_mandant, nosm_key_lief, nosm_aktiv, nosm_vpe_aufrunden) VALUES (1, 6, true, true);
                INSERT INTO dbo.arek (arek_mandant, arek_key_agru, arek_key_aaus, arek_pos_ref, arek_ab, arek_brutto, arek_netto) VALUES (1, 100, 1, 3, CURRENT_DATE - 1, 50, 40);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_dispo, abes_min_best, abes_max_best) VALUES
                    (1, 10, 100, 1, 3, 1, 0, 2, 10), (1, 10, 100, 1, 4, 5, 0, 2, 10), (1, 10, 102, 1, 3, 0, 1, 1, 5), (1, 11, 102, 1, 3, 0, 0, 1, 5);");
        }

        private static List<NosmArtikel> _Lade(NosmFilterParameter filter)
        {
            var ergebnis = new NosmArtikelImplementation().LadeBestellvorgaenge(Datenbank.Parameter, filter);
            // The failure message shows the loader's error text when there is one.
            Assert.True(ergebnis.Erfolgreich(), ergebnis.Fehler == null ? null : ergebnis.Fehler.Anzeigetext());
            // The loader returns 8 column definitions alongside the list, whichever filter is
            // used.
            Assert.Equal(8, ergebnis.Inhalt.ListeFerg.Count);
            // The articles come back as a JSON string and must be deserialized before their fields
            // can be checked.
            return new JsonSerialisierer().DeSerialisiere<List<NosmArtikel>>(ergebnis.Inhalt.JsonListenElemente);
        }

        [Fact]
        public void LadeBestellvorgaengeRundetAufVpeUndFiltertNachHersteller()
        {
            Grunddaten();
            var alle = _Lade(new NosmFilterParameter());
            // Three suggestions appear, in branch-then-article order. Article 100 in branch 10
            // gets 6 (only size 38 falls below min), and article 102 gets 4 in branch 10 and 8 in
            // branch 11.
            Assert.Equal(new[] { "10|100|6", "10|102|4", "11|102|8" }, alle.Select(x => x.abes_key_fili + "|" + x.abes_key_agru + "|" + x.VorschlagMenge).ToArray());
            // Per-size quantities for article 100: 6 for size 38 and 0 for size 39, which is above
            // its min.
            Assert.Equal(new[] { 6, 0 }, alle[0].Buchungsmengen.Select(x => x.Menge).ToArray());
            // The suggested net purchase value is 6 units × net 40 = 240.
            Assert.Equal(240m, alle[0].VorschlagEkNetto);

            // Filtering by supplier 6 and branch 11 leaves only article 102 in branch 11.
            Assert.Equal("11|102", string.Join(";", _Lade(new NosmFilterParameter { KeyLief = 6, KeyFili = 11 }).Select(x => x.abes_key_fili + "|" + x.abes_key_agru)));
        }

        [Fact]
        public void BucheNosmArtikelListeLegtJeLieferantEinenAuftragAn()
        {
            Grunddaten();
            var buchung = new NosmBuchungImplementation();
            var parameter = new NosmDispoParameter { Auftragsnummer = "NOS", Liefertermin = new DateTime(2026, 12, 1) };
            // Booking an empty list does not succeed.
            Assert.False(buchung.BucheNosmArtikelListe(Datenbank.Parameter, new List<NosmArtikel>(), parameter).Erfolgreich());

            var ergebnis = buchung.BucheNosmArtikelListe(Datenbank.Parameter, _Lade(new NosmFilterParameter()), parameter);

            Assert.True(ergebnis.Erfolgreich(), ergebnis.Fehler == null ? null : ergebnis.Fehler.Anzeigetext());
            // One order is created per supplier: supplier 5 gets order "NOS_02" and supplier 6
            // gets "NOS_03", both with EDI type 1.
            Assert.Equal("NOS_02|5|1;NOS_03|6|1", Datenbank.Skalar("SELECT string_agg(bkop_auftragsnr || '|' || bkop_key_lief || '|' || bkop_art_edi, ';' ORDER BY bkop_auftragsnr) FROM dbo.bkop"));
            // Supplier 6's single order holds the positions of both branches, 4 for branch 10 and
            // 8 for branch 11.
            Assert.Equal("5|10|100|6;6|10|102|4;6|11|102|8", Datenbank.Skalar(@"SELECT string_agg(bkop_key_lief || '|' || bpag_key_fili || '|' || bpag_key_agru || '|' || bpag_menge::int, ';' ORDER BY bkop_key_lief, bpag_key_fili)
                FROM dbo.bpag JOIN dbo.bkop ON bkop_bestnr = bpag_bestnr"));
        }

        [Fact]
        public void BucheNosmArtikelListeLegtJeFilialeEinenAuftragAn()
        {
            Grunddaten();
            // Setting the per-branch flag for supplier 6 makes booking split its order by branch.
            Datenbank.Fuehre("UPDATE dbo.nosm SET nosm_pro_filiale_ein_auftrag = true WHERE nosm_key_lief = 6");

            var ergebnis = new NosmBuchungImplementation().BucheNosmArtikelListe(Datenbank.Parameter, _Lade(new NosmFilterParameter { KeyLief = 6 }), new NosmDispoParameter { Auftragsnummer = "NOS" });

            Assert.True(ergebnis.Erfolgreich(), ergebnis.Fehler == null ? null : ergebnis.Fehler.Anzeigetext());
            // Branches 10 and 11 end up under two different order numbers.
            Assert.Equal(2L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(DISTINCT bpag_bestnr) FROM dbo.bpag WHERE bpag_key_fili IN (10, 11)")));
        }
    }
}
