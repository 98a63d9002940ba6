/*
 * Integration tests for the order system, run against the shared test database. They cover
 * cancelling open dispo quantities of selected orders, recording supplier order numbers per
 * dispo-plus position, saving and filtering cash-register selections, and building order letters
 * in several groupings. Each test first rebuilds its rows through a seeding helper that deletes
 * and re-inserts whole tables. Because of that, the tests rely on xUnit not running them in
 * parallel with other classes that touch the same tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht;
using GlobaleDefinitionen;
using Implementationen;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using Implementationen.Buchungen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// xUnit runs classes that share a collection name one after another, so these table-wiping
    /// tests cannot overlap with other classes in the "Datenbank" collection.
    /// </summary>
    [Collection("Datenbank")]
    public class BestellwesenTests
    {
        /// <summary>
        /// Seeds order 500 for supplier 5 with one position (group 100, variant 1) at size pos_ref
        /// 3. Branch 10 has 5 ordered and 2 received; branch 11 has 4 ordered and none received.
        /// Matching abes dispo rows of 3 and 4 are added, and bpla is cleared so later row counts
        /// start at zero.
        /// </summary>
        private static void _Auftrag()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.bafs; DELETE FROM dbo.abes; DELETE FROM dbo.bpla; DELETE FROM dbo.opti;
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr, bkop_statuswe) VALUES (1, 500, 5, 'A500', 0);
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 500, 1, 100, 1);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge)
                    VALUES (1, 500, 1, 10, 3, 100, 1, 5, 2), (1, 500, 1, 11, 3, 100, 1, 4, 0);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_dispo) VALUES (1, 10, 100, 1, 3, 3), (1, 11, 100, 1, 3, 4);");
        }

        [Fact]
        public void OffeneMengenDerAusgewaehltenAuftraegeWerdenStorniert()
        {
            _Auftrag();
            // Selects only the branch-10 part of the position; branch 11 must stay untouched.
            var detail = new LieferantenBestellungDetails { bpag_bestnr = 500, bpag_lfd_nr = 1, bpag_key_fili = 10, bpag_key_agru = 100, bpag_key_aaus = 1 };
            // The same detail appears twice to check that a duplicate selection does not cancel
            // the open quantity twice.
            var details = new List<LieferantenBestellungDetails> { detail, detail };

            // The open quantity for branch 10 is 5 - 2 = 3. Cancelling it should leave bpag_menge
            // equal to the received 2, not 5 - 3 - 3 = -1.
            var fehler = new DispoBuchenLieferantenBestellungDetails().BucheDispoMinusFuerAusgewaehlteAuftraege(Datenbank.Parameter, details);

            Assert.False(fehler.HatFehler(), fehler.ToString());
            Assert.Equal(2m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_key_fili = 10")));
            // Branch 11 was not selected, so its ordered 4 remains.
            Assert.Equal(4m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_key_fili = 11")));
            // An empty selection gives a display message instead of throwing.
            Assert.Equal("Es sind keine Positionen vorhanden.", new DispoBuchenLieferantenBestellungDetails().BucheDispoMinusFuerAusgewaehlteAuftraege(Datenbank.Parameter, new List<LieferantenBestellungDetails>()).Anzeigetext());
            // Missing server parameters are reported as an error result rather than an exception.
            Assert.True(new DispoBuchenLieferantenBestellungDetails().BucheDispoMinusFuerAusgewaehlteAuftraege(null, details).HatFehler());
        }

        [Fact]
        public void LieferantenAuftragsnummerJeDispoPlusPositionUndLoeschenJeBestellung()
        {
            _Auftrag();
            // A dispo-plus booking on order 500 adds one unit of size pos_ref 4, which is not yet
            // in the seed, to branches 10 and 11.
            var plus = new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = 500, Liefertermin = DateTime.Today,
                Positionen = new List<BuchungDispoPlusPosition> { new BuchungDispoPlusPosition { KeyFili = 10, PosRef = 4, Menge = 1 }, new BuchungDispoPlusPosition { KeyFili = 11, PosRef = 4, Menge = 1 } }
            };
            // The remaining arguments are null; the booking itself must still succeed.
            Assert.False(new DispoImplementation().BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus> { plus }, null, null, null, null).Fehler.HatFehler());
            var aktualisierer = new BplaAktualisierer();

            // An empty supplier order number is accepted but writes no bpla rows, as the count of
            // 0 shows.
            Assert.False(aktualisierer.Aktualisiere(Datenbank.Parameter, new List<IBuchung> { plus }, "").HatFehler());
            Assert.Equal(0L, Convert.ToInt64(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.bpla")));
            // The same booking is recorded twice with "L-77" to show the second call adds no extra
            // rows.
            aktualisierer.Aktualisiere(Datenbank.Parameter, new List<IBuchung> { plus }, "L-77");
            aktualisierer.Aktualisiere(Datenbank.Parameter, new List<IBuchung> { plus }, "L-77");
            var bplas = new BplaImplementation().HoleAlle(Datenbank.Parameter);
            // One row per branch remains, each with sequence number 1.
            Assert.Equal(new[] { 10, 11 }, bplas.Select(x => x.bpla_key_fili).OrderBy(x => x));
            Assert.All(bplas, x => Assert.Equal(1, x.bpla_lfd_nr));

            // Deleting under order number 0 touches nothing; the two rows survive until order 500
            // is named.
            Assert.False(aktualisierer.Loesche(Datenbank.Parameter, 0, "L-77").HatFehler());
            Assert.Equal(2, new BplaImplementation().HoleAlle(Datenbank.Parameter).Count);
            aktualisierer.Loesche(Datenbank.Parameter, 500, "L-77");
            Assert.Empty(new BplaImplementation().HoleAlle(Datenbank.Parameter));
        }

        [Fact]
        public void AuswahlenEinerKasseSpeichernUndFiltern()
        {
            // Clears the selection table so that the filter below can match exactly one row.
            Datenbank.Fuehre("DELETE FROM dbo.awal");
            var awal = new AwalImplementation();
            awal.Speichere(Datenbank.Parameter, new Awal { Status = ElementStatus.Neu, awal_mandant = 1, awal_key_fili = 10, awal_kasse = 2, awal_key_kast = 3, awal_bonnr = 44, awal_bonpos = 1, awal_key_agru = 100, awal_menge = 2, awal_menge_offen = 2, awal_offen = true, awal_vk_akt = 59.9m });
            // The second selection carries only key fields and a different receipt number, so the
            // filter must leave it out.
            awal.Speichere(Datenbank.Parameter, new Awal { Status = ElementStatus.Neu, awal_mandant = 1, awal_key_fili = 10, awal_kasse = 2, awal_key_kast = 3, awal_bonnr = 45, awal_bonpos = 1 });

            // Single() fails unless exactly one row matches receipt 44; the price and open flag
            // must round-trip unchanged.
            var gefunden = awal.HoleAlleFuerFilter(Datenbank.Parameter, new List<Filterkriterium> { Filterkriterium.FilterkriteriumFuer(Filtertyp.Alle, Operator.Gleich, "awal_bonnr", 44) }).Single();
            Assert.Equal(59.9m, gefunden.awal_vk_akt);
            Assert.True(gefunden.awal_offen);
        }

        /// <summary>Auftrag 600 an Lieferant 5 mit einer Position, Groessen 3 und 4 in Filiale 10, Groesse 3 in Filiale 11.</summary>
        internal static void Bestellbrief()
        {
            // Besides the order itself, this seeds the company 'Schuhhaus', user MEIER and
            // supplier 'Schuh&Co', whose ampersand later tests escaping. It also adds branches
            // Nord and Sued, a customer number K-10 for branch 10 only, and size scale GG1
            // (pos_ref 3 = '38', 4 = '39'). Purchase prices are 40 or 45, with a gross list price
            // of 50.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.opti; DELETE FROM dbo.lief; DELETE FROM dbo.fili;
                DELETE FROM dbo.mand; DELETE FROM dbo.mans; DELETE FROM dbo.benu; DELETE FROM dbo.lfkn; DELETE FROM dbo.agru WHERE agru_key_agru = 100; DELETE FROM dbo.grps WHERE grps_gg = 'GG1';
                INSERT INTO dbo.mand (mand_mandant, mand_kurz) VALUES (1, 'Schuhhaus');
                INSERT INTO dbo.mans (mans_mandant) VALUES (1);
                INSERT INTO dbo.benu (benu_userid, benu_login, benu_domainlogin) VALUES (7, 'MEIER', 'test');
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_lief, lief_kurz) VALUES (1, 5, 4711, 'Schuh&Co');
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 1, 'Nord'), (1, 11, 2, 'Sued');
                INSERT INTO dbo.lfkn (lfkn_mandant, lfkn_key_lief, lfkn_key_fili, lfkn_kundennummer) VALUES (1, 5, 10, 'K-10');
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_gg) VALUES (1, 100, 'GG1');
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'GG1', 3, '38'), (1, 'GG1', 4, '39');
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr, bkop_bestellt) VALUES (1, 600, 5, 'A600', '2026-03-01');
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus) VALUES (1, 600, 1, 100, 1);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_ek, bpag_ek_brutto)
                    VALUES (1, 600, 1, 10, 3, 100, 1, 2, 40, 50), (1, 600, 1, 10, 4, 100, 1, 1, 45, 50), (1, 600, 1, 11, 3, 100, 1, 3, 40, 50);");
        }

        /// <summary>
        /// Builds print parameters for order 600 alone; branch addresses are off unless asked for.
        /// </summary>
        private static BestellParameter _Parameter(BestellBriefGruppierung gruppierung, bool mitFilialadressen = false)
        {
            return new BestellParameter { BestellNr = new List<int> { 600 }, DruckBestellBrief = true, Gruppierung = gruppierung, BestellbriefMitFilialadressen = mitFilialadressen };
        }

        [Fact]
        public void BestellbriefFuerAlleFilialenZusammenSetztDenAuftragAufBestellt()
        {
            Bestellbrief();

            // Article-wise grouping puts the whole order into a single letter.
            var brief = new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(BestellBriefGruppierung.Artikelweise)).Single();

            // 2 + 1 + 3 units over the three bpag rows gives 6.
            Assert.Equal(6m, brief.GesamtMenge);
            Assert.Equal(125m, brief.GesamtWert);
            Assert.Equal(16.67m, brief.Artikel.Single().Rabatt);
            // One assortment entry exists for each of the three bpag rows.
            Assert.Equal(3, brief.Artikel.Single().Sortimente.Count);
            Assert.Equal("MEIER", brief.Benutzer);
            Assert.Equal("Schuhhaus", brief.Mandanten.Mand.mand_kurz);
            // The detail title carries the order number A600.
            Assert.StartsWith("Auftragsnummer A600 /  vom", brief.DetailTitel);
            // The supplier name appears HTML-escaped in the title.
            Assert.EndsWith("an Schuh&amp;Co", brief.DetailTitel);
            // The subreport file is chosen from the grouping.
            Assert.EndsWith("ArtikellisteSubReportArtikelweise.trdx", brief.SubReport);
            // Building the letter has side effects: the order status is set to 1 and a print date
            // is stored.
            Assert.Equal(1, Convert.ToInt32(Datenbank.Skalar("SELECT bkop_statusbest FROM dbo.bkop WHERE bkop_bestnr = 600")));
            Assert.NotNull(Datenbank.Skalar("SELECT bkop_druckdat FROM dbo.bkop WHERE bkop_bestnr = 600"));
        }

        [Fact]
        public void BestellbriefFilialweiseJeFilialeMitKundennummer()
        {
            Bestellbrief();

            // Branch-separated grouping gives one letter per branch, ordered by branch key.
            var briefe = new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(BestellBriefGruppierung.FilialweiseGetrennt));

            Assert.Equal(new[] { 10, 11 }, briefe.Select(x => x.KeyFili));
            // Branch 10 has 2 + 1 = 3 units and branch 11 has 3.
            Assert.Equal(new[] { 3m, 3m }, briefe.Select(x => x.GesamtMenge));
            // Branch 11 has no lfkn row, so its customer number comes back as an empty string, not
            // null.
            Assert.Equal(new[] { "K-10", "" }, briefe.Select(x => x.FilialKundenNr));
            // The short label joins the branch number and the branch name.
            Assert.Equal("1 Nord", briefe[0].FilialKurz);
        }

        [Fact]
        public void BestellbriefMitFilialadresseNurBeiEinerFilialeImAuftrag()
        {
            Bestellbrief();
            // With addresses requested but two branches in the order, no single branch is chosen
            // and KeyFili stays 0.
            Assert.Equal(0, new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(BestellBriefGruppierung.Artikelweise, true)).Single().KeyFili);
            // Removing branch 11 leaves an order that serves one branch only.
            Datenbank.Fuehre("DELETE FROM dbo.bpag WHERE bpag_key_fili = 11");

            var brief = new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(BestellBriefGruppierung.Artikelweise, true)).Single();

            // Now the letter takes branch 10 and its customer number K-10.
            Assert.Equal(10, brief.KeyFili);
            Assert.Equal("K-10", brief.FilialKundenNr);
        }

        [Fact]
        public void BestellbriefNachPositionFuelltFehlendeGroessenJeFilialeAuf()
        {
            Bestellbrief();

            // Position grouping fills in sizes that a branch lacks.
            var artikel = new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(BestellBriefGruppierung.Position)).Single().Artikel.Single();

            // There are three real rows plus one added row: branch 11 had size 3 but not size 4
            // ('39').
            Assert.Equal(4, artikel.Sortimente.Count);
            // The filled-in row is marked Neu, which sets it apart from the rows loaded from the
            // database.
            var aufgefuellt = artikel.Sortimente.Single(x => x.Status == ElementStatus.Neu);
            Assert.Equal(11, aufgefuellt.KeyFili);
            Assert.Equal(4, aufgefuellt.Grps.grps_pos_ref);
            Assert.True(artikel.SummeAnzeigen);
        }

        [Fact]
        public void BestellbriefOhneBestellnummerOderMandantScheitert()
        {
            Bestellbrief();
            // An empty list of order numbers is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, new BestellParameter { BestellNr = new List<int>() }));
            // With no company row, building the letter ends in a DataException.
            Datenbank.Fuehre("DELETE FROM dbo.mand");
            Assert.Throws<System.Data.DataException>(() => new BestellBriefImplementation().HoleAlleFuerParameter(Datenbank.Parameter, _Parameter(BestellBriefGruppierung.Artikelweise)));
        }
    }
}
