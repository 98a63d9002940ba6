/*
 * Tests season work on the shared database. They cover moving an article into the active season,
 * changing the season of orders, saving an edited article attribute, and loading articles with
 * stock and marketplaces. _Artikel clears the article, season and option tables and seeds article
 * 30 with one colour variant in season 4. Three of the four tests call it first; the order test
 * uses only bkop. Each test inserts the extra rows it needs after that reset.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class SaisonTests
    {
        /// <summary>
        /// Shorthand for the shared server parameters that every call in this class passes.
        /// </summary>
        private static ServerParameter P => Datenbank.Parameter;

        /// <summary>
        /// Seeds article 30 (season 4, jzkz 2, product group WG1) with variant 1 'rot' and its
        /// attribute row. sais is left empty, which the first assertion of the season test relies
        /// on.
        /// </summary>
        private static void _Artikel()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.agru; DELETE FROM dbo.aaus; DELETE FROM dbo.attr; DELETE FROM dbo.arvk; DELETE FROM dbo.arek; DELETE FROM dbo.ampl; DELETE FROM dbo.sais; DELETE FROM dbo.opti;
                DELETE FROM dbo.arau; INSERT INTO dbo.arau VALUES (1, 1, 201), (1, 2, 200), (1, 3, 200);
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_key_lief, agru_gg, agru_key_saison, agru_jzkz, agru_warengrp) VALUES (1, 30, '-01', 5, 'D', 4, 2, 'WG1');
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe) VALUES (1, 30, 1, 'rot');
                INSERT INTO dbo.attr (attr_mandant, attr_key_agru, attr_key_aaus) VALUES (1, 30, 1)");
        }

        [Fact]
        public void ArtikelInDieAktuelleSaisonFortschreiben()
        {
            _Artikel();
            var fortschreiber = new ArtikelSaisonFortSchreiber();
            // With sais emptied by _Artikel there is no season to move to, so carrying the article
            // forward must report an error.
            Assert.True(fortschreiber.SchreibeArtikelFort(P, 30, false, false).HatFehler());

            // Season 5 is the only active row, so it is the target. Its jzkz 3 differs from the
            // article's 2, which makes the copy visible in the result.
            Datenbank.Fuehre(@"INSERT INTO dbo.sais (sais_mandant, sais_key_saison, sais_saison, sais_bez, sais_jzkz, sais_von, sais_aktiv) VALUES
                (1, 4, 26, 'Sommer 26', 2, CURRENT_DATE - 100, false), (1, 5, 27, 'Winter 26', 3, CURRENT_DATE - 10, true)");
            var fehler = fortschreiber.SchreibeArtikellisteFort(P, new List<int> { 30 }, false, false);
            Assert.False(fehler.HatFehler(), fehler.Anzeigetext());
            // "5 3" is key_saison and jzkz joined by a space: the article moved from season 4 /
            // jzkz 2 to season 5 / jzkz 3.
            Assert.Equal("5 3", Datenbank.Skalar("SELECT agru_key_saison || ' ' || agru_jzkz FROM dbo.agru WHERE agru_key_agru = 30"));
        }

        [Fact]
        public void AuftragsSaisonAendern()
        {
            // Mandant 2 also has an order number 1 in season 4. The assertion below reads only
            // mandant 1.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_key_saison) VALUES (1, 1, 5, 4), (1, 2, 5, 4), (2, 1, 5, 4)");
            Assert.False(new AnbSaisonAenderungDurchfuehrer().AktualisiereAuftragsSaison(P, 5, new List<int> { 1 }).HatFehler());
            // Only order 1 moved to season 5; order 2, which was not in the list, stays at 4.
            Assert.Equal("1:5,2:4", Datenbank.Skalar("SELECT string_agg(bkop_bestnr || ':' || bkop_key_saison, ',' ORDER BY bkop_bestnr) FROM dbo.bkop WHERE bkop_mandant = 1"));
        }

        [Fact]
        public void MerkmalAenderungSpeichern()
        {
            _Artikel();
            // A row marked Changed for article 30, variant 1. The bool and marketplace members get
            // empty instances instead of null.
            var zeile = new MasArtikelUebersicht
            {
                agru_key_agru = 30, aaus_key_aaus = 1, agru_warengrp = "WG9", agru_key_saison = 4, aaus_farbe = "rot",
                attr_festpreis = new MasBoolWert(), attr_wasserdicht = new MasBoolWert(), Marktplaetze = new ElvoNex.GlobaleDefinitionen.Marktplaetze(),
                Status = ElementStatus.Changed
            };
            // Feldnamen lists agru_warengrp as the only field to store; SpaltenDefinition and the
            // change info are filled with minimal values.
            var daten = new MasDaten { MasArtikelUebersichtListe = new List<MasArtikelUebersicht> { zeile }, Feldnamen = new List<string> { "agru_warengrp" }, Info = new AenderungsInfo(), SpaltenDefinition = "S1" };
            var ergebnis = new MasMerkmalAenderungsSpeicherer().SpeichereAenderungen(P, daten, false);
            // One result comes back per row, and every one must be free of errors. Their messages
            // are joined into the failure text.
            Assert.True(ergebnis.All(e => !e.Fehler.HatFehler()), string.Join(";", ergebnis.Select(e => e.FehlerMeldung)));
            Assert.Equal("WG9", Datenbank.Skalar("SELECT agru_warengrp FROM dbo.agru WHERE agru_key_agru = 30"));

            // Ein Artikel, den es nicht gibt, kommt als Fehler zurueck.
            zeile.agru_key_agru = 31;
            // The same data object, now with key 31, which has no agru row. The failing result
            // carries KeyAgru, so the missing article can be identified.
            Assert.Contains(31, new MasMerkmalAenderungsSpeicherer().SpeichereAenderungen(P, daten, false).Where(e => e.Fehler.HatFehler()).Select(e => e.KeyAgru));
        }
    
        [Fact]
        public void ArtikelDerArtikelverwaltungMitBestaendenUndMarktplaetzen()
        {
            _Artikel();
            // Sizes of group D are inserted with position 2 first, and group H is a second group.
            // Stock includes a row for article 31, and marketplace 2 is linked to article 30
            // through ampl.
            Datenbank.Fuehre(@"DELETE FROM dbo.abes; DELETE FROM dbo.grps; DELETE FROM dbo.mapl;
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'D', 2, '37'), (1, 'D', 1, '36'), (1, 'H', 1, 'X');
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand) VALUES (1, 1, 30, 1, 1, 3), (1, 2, 30, 1, 2, 4), (1, 1, 31, 1, 1, 9);
                INSERT INTO dbo.mapl VALUES (1, 'Schuhe.de', false), (2, 'Otto', false); INSERT INTO dbo.ampl VALUES (1, 30, 1, 2)");
            var filter = new List<Filterkriterium> { new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "agru_key_agru", Wert = 30 } };
            // The Dispo process makes the result include stock; Single() requires that the filter
            // on key 30 matches exactly one article.
            var avw = new AvwArtikelImplementation().HoleAlleFuerFilterUndVorgang(P, filter, BuchungsVorgaenge.Dispo, SichtbareSpaltenArt.Alle).Single();
            // Sizes come back ordered by position (36 before 37), and only those of the article's
            // size group D.
            Assert.Equal("36 37", string.Join(" ", avw.Bestaende.Groessen.Select(g => g.grps_groesse)));
            // Only article 30's two stock rows appear; article 31's row in branch 1 is left out.
            Assert.Equal("1:3 2:4", string.Join(" ", avw.Bestaende.Bestaende.Select(b => b.abes_key_fili + ":" + b.abes_m_bestand.ToString("0"))));
            // Both marketplaces are listed. Only 2, which has an ampl row for the article, is
            // active.
            Assert.Equal("1:False 2:True", string.Join(" ", avw.Artikel.Marktplaetze.Select(m => m.mapl_key_mapl + ":" + m.mapl_aktiv)));
            Assert.Equal(30, avw.Artikel.Grunddaten.agru_key_agru);

            // Ohne Vorgang keine Bestaende.
            Assert.Null(new AvwArtikelImplementation().HoleAlleFuerFilter(P, filter).Single().Bestaende);
        }
    }
}
