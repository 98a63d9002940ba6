/*
 * Tests for bulk editing of article characteristics. MasMerkmalAenderungsUebernehmer takes an
 * overview row (MasArtikelUebersicht) and copies only the fields named in its field list into an
 * Artikel, setting the status of each changed part. MasArtikelUebersichtMapper, together with
 * MasUebersichtFilterProvider, reads such rows from the database. Each test first sets the field
 * list with UebernehmeFeldListe, which fills BetroffeneFelder for the later Uebernehme calls. Only
 * the last test uses the database.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Einstellungenverwaltung;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class ArtikelMerkmaleTests
    {
        /// <summary>
        /// Mandant 1 and editor 7; the fixed-price test expects this editor on the changed price.
        /// </summary>
        private static readonly ServerParameter P = new ServerParameter { Mandant = 1, Editor = 7 };

        /// <summary>
        /// Every part starts Unveraendert, and the values match Zeile, so any status change can
        /// only come from Uebernehme.
        /// </summary>
        private static Artikel NeuerArtikel()
        {
            return new Artikel
            {
                Status = ElementStatus.Unveraendert,
                Grunddaten = new Agru { agru_key_agru = 10, agru_warengrp = "WG1", agru_key_saison = 3, agru_fedas = "111111", Status = ElementStatus.Unveraendert },
                Ausfuehrung = new Aaus { aaus_key_agru = 10, aaus_key_aaus = 1, aaus_farbe = "rot", Status = ElementStatus.Unveraendert },
                Attribute = new Attr { attr_zugabe = true, attr_wasserdicht = false, Status = ElementStatus.Unveraendert },
                Artikelpreise = new Artikelpreise()
            };
        }

        /// <summary>
        /// Holds the same values as NeuerArtikel, so an unedited row yields no differences.
        /// </summary>
        private static MasArtikelUebersicht Zeile()
        {
            return new MasArtikelUebersicht
            {
                agru_key_agru = 10, aaus_key_aaus = 1, agru_warengrp = "WG1", agru_key_saison = 3, agru_fedas = "111111", aaus_farbe = "rot",
                attr_festpreis = new MasBoolWert(), attr_wasserdicht = new MasBoolWert(), Marktplaetze = new ElvoNex.GlobaleDefinitionen.Marktplaetze()
            };
        }

        [Fact]
        public void MerkmalaenderungWirdNurFuerDieGewaehltenFelderUebernommen()
        {
            var uebernehmer = new MasMerkmalAenderungsUebernehmer();
            // Entries holding several names are split at commas and lowercased, and the order of
            // fields is kept.
            uebernehmer.UebernehmeFeldListe(new List<string> { "AGRU_WARENGRP,aaus_farbe", "agru_key_saison", "attr_wasserdicht", "agru_fedas" });
            Assert.Equal(new[] { "agru_warengrp", "aaus_farbe", "agru_key_saison", "attr_wasserdicht", "agru_fedas" }, uebernehmer.BetroffeneFelder);

            // Unveraenderte Werte aendern nichts.
            var artikel = uebernehmer.Uebernehme(P, NeuerArtikel(), Zeile(), new List<Mapl>());
            Assert.Equal(ElementStatus.Unveraendert, artikel.Status);
            Assert.Equal(ElementStatus.Unveraendert, artikel.Grunddaten.Status);

            // Warengruppe, Saison (ohne OhneSais), FEDAS mit seinen Teilen und ein attr-Feld werden uebernommen; die nicht gewaehlte Lieferantenbezeichnung nicht.
            var zeile = Zeile();
            zeile.agru_warengrp = "WG2";
            zeile.agru_key_saison = 4;
            zeile.agru_fedas = "234567";
            // agru_libez is changed in the row but is not in the field list, so it must not be
            // copied.
            zeile.agru_libez = "neu";
            zeile.attr_wasserdicht.Wert = true;
            artikel = uebernehmer.Uebernehme(P, NeuerArtikel(), zeile, new List<Mapl>());
            Assert.Equal("WG2", artikel.Grunddaten.agru_warengrp);
            Assert.Equal(4, artikel.Grunddaten.agru_key_saison);
            // FEDAS "234567" is split after its first character into parts of 1, 2, 2 and 1
            // digits: "2", "34", "56", "7".
            Assert.Equal(new[] { "2", "34", "56", "7" }, new[] { artikel.Grunddaten.agru_fkat, artikel.Grunddaten.agru_ferl, artikel.Grunddaten.agru_fhpt, artikel.Grunddaten.agru_funt });
            Assert.Null(artikel.Grunddaten.agru_libez);
            Assert.True(artikel.Attribute.attr_wasserdicht);
            Assert.Equal(ElementStatus.Veraendert, artikel.Grunddaten.Status);
            Assert.Equal(ElementStatus.Veraendert, artikel.Attribute.Status);
            Assert.Equal(ElementStatus.Unveraendert, artikel.Ausfuehrung.Status);
            // A changed part also marks the whole article as changed, while the unchanged
            // Ausfuehrung stays Unveraendert.
            Assert.Equal(ElementStatus.Veraendert, artikel.Status);

            // OhneSais laesst die Saison aus; ein neuer Artikel bleibt neu.
            uebernehmer.OhneSais = true;
            var neu = NeuerArtikel();
            neu.Status = ElementStatus.Neu;
            artikel = uebernehmer.Uebernehme(P, neu, zeile, new List<Mapl>());
            // The row still says season 4, but the article keeps 3.
            Assert.Equal(3, artikel.Grunddaten.agru_key_saison);
            Assert.Equal("WG2", artikel.Grunddaten.agru_warengrp);
            Assert.Equal(ElementStatus.Neu, artikel.Status);
        }

        [Fact]
        public void FestpreisSetztReduziertePreiseZurueckUndNimmtDieZugabe()
        {
            var uebernehmer = new MasMerkmalAenderungsUebernehmer();
            uebernehmer.UebernehmeFeldListe(new List<string> { "attr_festpreis" });
            var artikel = NeuerArtikel();
            // The first price carries a reduced price of 60 on a target of 80; the second has no
            // reduction.
            var reduziert = new PreisPosition { Vk = new Arvk { arvk_vk_soll = 80m, arvk_vk_redu = 60m, arvk_mond = 90m }, Ek = new Arek() };
            var normal = new PreisPosition { Vk = new Arvk { arvk_vk_soll = 50m, arvk_vk_redu = 0m }, Ek = new Arek(), Status = ElementStatus.Unveraendert };
            artikel.Artikelpreise.Preise.Add(reduziert);
            artikel.Artikelpreise.Preise.Add(normal);
            var zeile = Zeile();
            zeile.attr_festpreis.Wert = true;

            artikel = uebernehmer.Uebernehme(P, artikel, zeile, new List<Mapl>());

            Assert.True(artikel.Attribute.attr_festpreis);
            Assert.False(artikel.Attribute.attr_zugabe);
            // The reduced price is cleared, and arvk_mond takes the target price 80.
            Assert.Equal(0m, reduziert.Vk.arvk_vk_redu);
            Assert.Equal(80m, reduziert.Vk.arvk_mond);
            // The changed price is marked Neu, carries the editor from P, and its purchase part
            // gets the same start date as its sale part.
            Assert.Equal(ElementStatus.Neu, reduziert.Status);
            Assert.Equal((short)7, reduziert.Vk.arvk_editor);
            Assert.Equal(reduziert.Vk.arvk_ab, reduziert.Ek.arek_ab);
            // A price without a reduction is left alone.
            Assert.Equal(ElementStatus.Unveraendert, normal.Status);
            Assert.Equal(ElementStatus.Veraendert, artikel.Status);
        }

        [Fact]
        public void NurGeaenderteMarktplaetzeGehenInDenArtikel()
        {
            var uebernehmer = new MasMerkmalAenderungsUebernehmer();
            uebernehmer.UebernehmeFeldListe(new List<string> { "mapl_1", "mapl_2" });
            var zeile = Zeile();
            // Marketplaces 1 and 2 are marked changed; 3 is only Abgebildet and is outside the
            // field list.
            zeile.Marktplaetze[1] = new Marktplatz { mapl_key_mapl = 1, mapl_aktiv = true, Status = ElementStatus.Veraendert };
            zeile.Marktplaetze[2] = new Marktplatz { mapl_key_mapl = 2, mapl_aktiv = true, Status = ElementStatus.Veraendert };
            zeile.Marktplaetze[3] = new Marktplatz { mapl_key_mapl = 3, mapl_aktiv = true, Status = ElementStatus.Abgebildet };
            // Marketplace 1 already exists as active for article 10.
            var vorhanden = new List<Mapl> { new Mapl { mapl_key_mapl = 1, mapl_aktiv = true, ampl_key_agru = 10 } };

            var artikel = uebernehmer.Uebernehme(P, NeuerArtikel(), zeile, vorhanden);

            // 1 matches the stored state and 3 is neither selected nor changed, so only 2 reaches
            // the article.
            Assert.Equal(new[] { 2 }, artikel.Marktplaetze.Select(m => m.mapl_key_mapl));
            Assert.Equal(ElementStatus.Modified, artikel.Status);
        }

        [Fact]
        public void MasUebersichtLiestDieGewaehltenMerkmaleFuerDieFilter()
        {
            // The mandant 2 rows share keys with mandant 1 and must be filtered out. Supplier
            // numbers differ in case and punctuation ('ab-12/3', 'AB123', 'XY'). Order 500 with
            // document number AU-77 has two positions, both for 30/1.
            Datenbank.Fuehre(@"DELETE FROM dbo.attr; DELETE FROM dbo.aaus; DELETE FROM dbo.agru; DELETE FROM dbo.bpar; DELETE FROM dbo.bkop;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_warengrp, agru_key_saison) VALUES (1, 30, 'A30', 'WG1', 3), (1, 31, 'A31', 'WG2', 3), (2, 30, 'X30', 'WG1', 3);
                INSERT INTO dbo.aaus (aaus_mandant, aaus_key_agru, aaus_key_aaus, aaus_farbe, aaus_lianr) VALUES (1, 30, 1, 'rot', 'ab-12/3'), (1, 30, 2, 'blau', 'XY'), (1, 31, 1, 'rot', 'AB123'), (2, 30, 1, 'rot', 'AB123');
                INSERT INTO dbo.attr (attr_mandant, attr_key_agru, attr_key_aaus, attr_festpreis) VALUES (1, 30, 1, true);
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr) VALUES (1, 500, 1, 'AU-77');
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 500, 1, 30, 1), (1, 500, 2, 30, 1)");
            var mapper = new MasArtikelUebersichtMapper(new MasUebersichtSqlErsteller(new MasListenDefinitionen(new Aein[0]), new FilterJoinsMasArtikelUebersicht(false), false),
                new WinWaResourcenManager(), new KennzahlenBerechner());
            mapper.InitialisiereMapper(DatenzugriffFabrik.ErzeugeDbZugriff());
            // These settings select the overview columns warengrp, farbe, festpreis and mapl_1.
            var einstellungen = new List<Aein> { new Aein { aein_spalten = "agru_warengrp,aaus_farbe" }, new Aein { aein_spalten = "attr_festpreis" }, new Aein { aein_spalten = "mapl_1" } };
            var parameter = new ServerParameter { Mandant = 1 };
            var filterProvider = new MasUebersichtFilterProvider();

            // Season 3 matches all three mandant 1 variants; only 30/1 has a festpreis attribute.
            var alle = mapper.HoleArtikelUebersichtFuer(parameter, filterProvider.ErstelleFilterFuer(parameter, new MasMerkmalsbearbeitungFilterParameter { KeySaison = 3 }), einstellungen, null);
            Assert.Equal(new[] { "30/1 WG1 rot True", "30/2 WG1 blau False", "31/1 WG2 rot False" },
                alle.Select(a => a.agru_key_agru + "/" + a.aaus_key_aaus + " " + a.agru_warengrp + " " + a.aaus_farbe + " " + a.attr_festpreis.Wert));
            // agru_anr is not among the selected columns, so it is not filled.
            Assert.Null(alle[0].agru_anr);

            // Die Bestellnummer wird bereinigt verglichen, die Belegnummer ueber die Bestellungen des Artikels (jede Ausfuehrung einmal).
            Assert.Equal(new[] { 30, 31 }, mapper.HoleArtikelUebersichtFuer(parameter,
                filterProvider.ErstelleFilterFuer(parameter, new MasMerkmalsbearbeitungFilterParameter { Bestellnummer = "AB12*" }), einstellungen, null).Select(a => a.agru_key_agru));
            // Both positions of order 500 point to 30/1, and it is returned once.
            Assert.Single(mapper.HoleArtikelUebersichtFuer(parameter,
                filterProvider.ErstelleFilterFuer(parameter, new MasMerkmalsbearbeitungFilterParameter { Belegnummer = "AU*" }), einstellungen, null));

            mapper.MaximaleAnzahlErgebnisse = 2;
            // The limit of 2 caps a result that would otherwise hold 3 rows.
            Assert.Equal(2, mapper.HoleArtikelUebersichtFuer(parameter, filterProvider.ErstelleFilterFuer(parameter, new MasMerkmalsbearbeitungFilterParameter()), einstellungen, null).Count);
        }
    }
}
