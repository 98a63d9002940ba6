/*
 * Tests disposition bookings against the real database. A plus booking adds pieces to an order's
 * branch rows (bpag) and to abes_m_dispo, and a minus booking takes them away. It also tests the
 * helpers around open orders: order number generation, order lookup, next delivery date, copying
 * dispositions to another article, and repricing them. _Grunddaten wipes and reseeds the same base
 * data at the start of every test. That data holds open order 500 with 3 of 5 pieces still
 * outstanding for size pos 3 in branch 10, and order 400 with status 2, which the tests expect to
 * stay untouched. Most tests call DispoImplementation directly, and one goes through the WCF host
 * from Dienste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Implementationen;
using Implementationen.Buchungen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class DispoTests
    {
        private static void _Grunddaten()
        {
            // Seeds branches 10 and 11, supplier 5 and article 100 with sizes 38 (pos 3) and 39
            // (pos 4). Order 500 (statuswe 0) has 5 ordered and 2 received, matching abes_m_dispo
            // 3. Order 400 (statuswe 2) has 9 ordered and none received.
            Datenbank.Fuehre(@"DELETE FROM dbo.bkop; DELETE FROM dbo.bpar; DELETE FROM dbo.bpag; DELETE FROM dbo.bafs; DELETE FROM dbo.fili;
                DELETE FROM dbo.lief; DELETE FROM dbo.grps; DELETE FROM dbo.abes; DELETE FROM dbo.prak; DELETE FROM dbo.opti; DELETE FROM dbo.agru;
                INSERT INTO dbo.fili (fili_mandant, fili_key_fili, fili_fili, fili_kurz) VALUES (1, 10, 10, 'F10'), (1, 11, 11, 'F11');
                INSERT INTO dbo.lief (lief_mandant, lief_key_lief, lief_kurz) VALUES (1, 5, 'LiefA');
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_anr, agru_gg, agru_key_lief) VALUES (1, 100, '100', 'G1', 5);
                INSERT INTO dbo.grps (grps_mandant, grps_gg, grps_pos_ref, grps_groesse) VALUES (1, 'G1', 3, '38'), (1, 'G1', 4, '39');
                INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr, bkop_statuswe, bkop_bestellt)
                    VALUES (1, 500, 5, 'A500', 0, '2026-01-01'), (1, 400, 5, 'A400', 2, '2025-01-01');
                INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_liefzeit)
                    VALUES (1, 500, 1, 100, 1, CURRENT_DATE + 30), (1, 400, 1, 100, 1, NULL);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge, bpag_ek, bpag_ek_brutto)
                    VALUES (1, 500, 1, 10, 3, 100, 1, 5, 2, 40, 50), (1, 400, 1, 10, 3, 100, 1, 9, 0, 40, 50);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_dispo) VALUES (1, 10, 100, 1, 3, 3);");
        }

        [Fact]
        public void OffeneDisposNurAusOffenenAuftraegenMitRestmenge()
        {
            _Grunddaten();
            // Order 400 also has 9 open pieces, so the single result shows that its status 2
            // excludes it.
            var dispos = new OffeneDisposImplementation().HoleOffeneDispos(Datenbank.Parameter, 100, 1);
            var dispo = Assert.Single(dispos);
            Assert.Equal(500, dispo.bpag_bestnr);
            // 5 ordered − 2 received = 3 outstanding.
            Assert.Equal(3m, dispo.bpag_menge - dispo.bpag_eing_menge);
            // The joined fields come from grps (pos 3 → "38"), lief, fili and bkop.
            Assert.Equal("38", dispo.grps_groesse);
            Assert.Equal("LiefA", dispo.lief_kurz);
            Assert.Equal("F10", dispo.fili_kurz);
            Assert.Equal("A500", dispo.bkop_Auftragsnr);
            // The per-supplier query for supplier 5 is expected to find the same single open
            // disposition.
            Assert.Single(new OffeneDisposImplementation().HoleOffeneDisposVonLieferant(Datenbank.Parameter, 5));
        }

        [Fact]
        public void DispoPlusUndDispoMinusFreieEinteilung()
        {
            _Grunddaten();
            IDispoService dispo = new DispoImplementation();
            // Order 500 has no row for size pos 4 yet, so this plus booking has to create one with
            // 3 pieces for branch 10.
            var plus = new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = 500, Liefertermin = DateTime.Today,
                Positionen = new List<BuchungDispoPlusPosition> { new BuchungDispoPlusPosition { KeyFili = 10, PosRef = 4, Menge = 3, EkBrutto = 50, EkNetto = 40, VkSollBrutto = 99 } }
            };
            // The minus names no order. It takes 2 pieces of size pos 3 from branch 10 for the
            // article and variant.
            var minus = new BuchungDispoMinus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, KeyFili = 10,
                Positionen = new List<BuchungDispoMinusPosition> { new BuchungDispoMinusPosition { PosRef = 3, Menge = 2 } }
            };
            var ergebnis = dispo.BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus> { plus }, new List<BuchungDispoMinus> { minus });

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // The plus created 3 on the order and 3 in abes for pos 4.
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_pos_ref = 4")));
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_dispo FROM dbo.abes WHERE abes_key_fili = 10 AND abes_pos_ref = 4")));
            // The minus reduced order 500 from 5 to 3 and abes_m_dispo from 3 to 1.
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_pos_ref = 3")));
            Assert.Equal(1m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_dispo FROM dbo.abes WHERE abes_key_fili = 10 AND abes_pos_ref = 3")));
            // Order 400 also has a pos 3 row for branch 10 but keeps its 9, so the minus went only
            // to the open order 500.
            Assert.Equal(9m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_bestnr = 400")));
        }

        [Fact]
        public void JederWcfAufrufBuchtMitEinemNeuenDienstobjekt()
        {
            _Grunddaten();
            // The first use of Dienste starts the host, which can take long on the first test that
            // needs it.
            var dispo = Dienste.Kanal<IDispoService>("DispoImplementation");
            Func<int, List<BuchungDispoPlus>> plus = bestellnummer => new List<BuchungDispoPlus> { new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = bestellnummer, Liefertermin = DateTime.Today,
                Positionen = new List<BuchungDispoPlusPosition> { new BuchungDispoPlusPosition { KeyFili = 10, PosRef = 4, Menge = 1, EkBrutto = 50, EkNetto = 40 } }
            } };

            // A booking for the nonexistent order 999 comes back as an error object that mentions
            // 999, not as a fault on the channel.
            Assert.Contains("999", dispo.BucheDispoPlusUndDispoMinus(plus(999), new List<BuchungDispoMinus>()).Fehler.ToString());
            // The same channel has to accept a second, valid booking after the failed one, which
            // the test name ties to a fresh service object per WCF call.
            var ergebnis = dispo.BucheDispoPlusUndDispoMinus(plus(500), new List<BuchungDispoMinus>());

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
        }

        [Fact]
        public void DispoListeMeldetFehlerJeDatensatzUndMinusOhnePlusliste()
        {
            _Grunddaten();
            Func<int, DispoBuchungsdaten> satz = bestellnummer => new DispoBuchungsdaten { DispoPlusListe = new List<BuchungDispoPlus> { new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = bestellnummer, Liefertermin = DateTime.Today,
                Positionen = new List<BuchungDispoPlusPosition> { new BuchungDispoPlusPosition { KeyFili = 10, PosRef = 4, Menge = 1, EkBrutto = 50, EkNetto = 40 } }
            } } };
            // The list variant gives one result per input record, in input order. The failure for
            // 999 does not stop record 500 from booking.
            var ergebnisse = new DispoImplementation().BucheDispoPlusUndDispoMinusListe(new List<DispoBuchungsdaten> { satz(999), satz(500) });

            Assert.True(ergebnisse[0].Fehler.HatFehler());
            Assert.False(ergebnisse[1].Fehler.HatFehler(), ergebnisse[1].Fehler.ToString());

            var minus = new BuchungDispoMinus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, KeyFili = 10,
                Positionen = new List<BuchungDispoMinusPosition> { new BuchungDispoMinusPosition { PosRef = 3, Menge = 2 } }
            };
            // Only a minus list is passed. The plus list and the three extra parameters are null
            // and must be accepted.
            var ergebnis = new DispoImplementation().BucheDispoPlusUndDispoMinus(null, new List<BuchungDispoMinus> { minus }, null, null, null);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // 5 − 2 = 3 on order 500, as in the combined booking.
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_pos_ref = 3")));
        }

        [Fact]
        public void DispoMinusFestsortimentStorniertGanzeSortimente()
        {
            _Grunddaten();
            // Adds position 2 of order 500 for variant 2 with bpar_fs_anzahl 2 and set S1 (one
            // piece each of sizes 3 and 4), with 2 pieces per size in branch 10. Position 3 has no
            // count and 1 piece.
            Datenbank.Fuehre(@"INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_fs_anzahl) VALUES (1, 500, 2, 100, 2, 2), (1, 500, 3, 100, 2, NULL);
                INSERT INTO dbo.bafs (bafs_mandant, bafs_bestnr, bafs_lfd_nr, bafs_pos_ref, bafs_fs_nr, bafs_fs_name, bafs_menge) VALUES (1, 500, 2, 3, 1, 'S1', 1), (1, 500, 2, 4, 1, 'S1', 1);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge)
                    VALUES (1, 500, 2, 10, 3, 100, 2, 2), (1, 500, 2, 10, 4, 100, 2, 2), (1, 500, 3, 10, 3, 100, 2, 1);");
            Func<BuchungDispoMinus> minus = () => new BuchungDispoMinus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 2, KeyFili = 10, FsName = "S1", FsNummer = 1, FsEan = "999",
                Positionen = new List<BuchungDispoMinusPosition> { new BuchungDispoMinusPosition { PosRef = 3, Menge = 1 }, new BuchungDispoMinusPosition { PosRef = 4, Menge = 1 } }
            };
            // Books off one S1 set by name, number and EAN, one piece of each size.
            var ergebnis = new DispoImplementation().BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus>(), new List<BuchungDispoMinus> { minus() }, null, null, null);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // Position 2 held 2 + 2 = 4 pieces. After the minus it holds 2, so one piece of each
            // size was taken from it.
            Assert.Equal(2m, Convert.ToDecimal(Datenbank.Skalar("SELECT SUM(bpag_menge) FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_lfd_nr = 2")));

            // With bafs_menge cleared, the same booking must still finish without an error.
            Datenbank.Fuehre("UPDATE dbo.bafs SET bafs_menge = NULL");
            ergebnis = new DispoImplementation().BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus>(), new List<BuchungDispoMinus> { minus() }, null, null, null);
            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
        }

        [Fact]
        public void DispoPlusMitErweitertenRabattenRechnetEkNettoUndOrdnetKonditionenZu()
        {
            _Grunddaten();
            // Clearing both condition tables lets the single new akez row be counted exactly.
            Datenbank.Fuehre("DELETE FROM dbo.akek; DELETE FROM dbo.akez");
            var plus = new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = 500,
                Positionen = new List<BuchungDispoPlusPosition> { new BuchungDispoPlusPosition { KeyFili = 10, PosRef = 4, Menge = 1, EkBrutto = 100 } }
            };
            // One active, additive discount of 10 for supplier 5, marked Neu so that it gets
            // inserted.
            var rabatte = new ErweiterteRabattParameter { KeyLief = 5 };
            rabatte.AkekListe.Add(new Akek { akek_key_lief = 5, akek_key_raba = 3, akek_rabatt = 10, akek_aktiv = true, akek_additiv = true, Status = ElementStatus.Neu });
            var ergebnis = new DispoImplementation().BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus> { plus }, null, null, rabatte, null);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // EkBrutto 100 less 10 percent gives the stored net purchase price of 90.
            Assert.Equal(90m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_ek FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_pos_ref = 4")));
            var keyAkez = Convert.ToInt32(Datenbank.Skalar("SELECT bpag_key_akez FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_pos_ref = 4"));
            // The new bpag row points at exactly one akez row, the condition set written for this
            // booking.
            Assert.Equal(1, Convert.ToInt32(Datenbank.Skalar("SELECT COUNT(*) FROM dbo.akez WHERE akez_key_akez = " + keyAkez)));
        }

        [Fact]
        public void FilialauftragJeFiliale()
        {
            _Grunddaten();
            // Sets bkop_vorl_auftrag on order 500 before booking per branch.
            Datenbank.Fuehre("UPDATE dbo.bkop SET bkop_vorl_auftrag = 1 WHERE bkop_bestnr = 500");
            var plus = new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = 500, Liefertermin = DateTime.Today,
                Positionen = new List<BuchungDispoPlusPosition>
                {
                    new BuchungDispoPlusPosition { KeyFili = 10, PosRef = 4, Menge = 1 },
                    new BuchungDispoPlusPosition { KeyFili = 11, PosRef = 4, Menge = 2 }
                }
            };
            // With Filialauftrag set, the two branch positions are expected to be split into one
            // order per branch. Order 500 keeps branch 10 and becomes A500_F10. Branch 11's 2
            // pieces go to a new order 501 named A500_F11.
            var ergebnis = new DispoImplementation().BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus> { plus }, new List<BuchungDispoMinus>(), null, null,
                new ErweiterteBuchungsParameter { Filialauftrag = true, KeyLief = 5, Auftrag = "A500" });

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            Assert.Equal("A500_F10", Datenbank.Skalar("SELECT bkop_auftragsnr FROM dbo.bkop WHERE bkop_bestnr = 500"));
            Assert.Equal("A500_F11", Datenbank.Skalar("SELECT bkop_auftragsnr FROM dbo.bkop WHERE bkop_bestnr = 501"));
            Assert.Equal(2m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_bestnr = 501 AND bpag_key_fili = 11")));
        }

        [Fact]
        public void AuftragsnummerLaufendeNummerUndOffenerAuftrag()
        {
            _Grunddaten();
            // Supplier 7 orders: "xyz" without suffix, and "ABC" alongside its numbered versions
            // _0001 and _0002.
            Datenbank.Fuehre("INSERT INTO dbo.bkop (bkop_mandant, bkop_bestnr, bkop_key_lief, bkop_auftragsnr) VALUES (1, 600, 7, 'xyz'), (1, 601, 7, 'ABC'), (1, 602, 7, 'ABC_0001'), (1, 603, 7, 'ABC_0002')");
            var ermittler = new LaufendeAuftragsnummerErmittler();
            // The highest existing suffix for ABC is 0002, so the next number is ABC_0003.
            Assert.Equal("ABC_0003", ermittler.ErzeugeEindeutigeAuftragsnummer(Datenbank.Parameter, "ABC"));
            // No order is named NEU, so the name comes back unchanged.
            Assert.Equal("NEU", ermittler.ErzeugeEindeutigeAuftragsnummer(Datenbank.Parameter, "NEU"));
            // "xyz" already exists, so it comes back upper-cased with the first suffix, _0001.
            Assert.Equal("XYZ_0001", ermittler.ErzeugeEindeutigeAuftragsnummer(Datenbank.Parameter, "xyz"));

            var auftrag = new OffenenAuftragsErmittler();
            // Supplier 5 asked with 400 gets open order 500 back, not the order 400 that has
            // status 2.
            Assert.Equal(500, auftrag.ErmittleBestellnummerFuer(Datenbank.Parameter, 5, 400));
            // Supplier 9 has no order. A new one is created as 604, one above the highest existing
            // number 603, and the next assertion checks its supplier.
            Assert.Equal(604, auftrag.ErmittleBestellnummerFuer(Datenbank.Parameter, 9, 0));
            Assert.Equal(9, Convert.ToInt32(Datenbank.Skalar("SELECT bkop_key_lief FROM dbo.bkop WHERE bkop_bestnr = 604")));

            // Article 100's next date comes from order 500's position, today + 30. Order 400's
            // position has no date.
            Assert.Equal(DateTime.Today.AddDays(30), new LieferterminErmittler().ErmittleNaechstenLiefertermin(Datenbank.Parameter, 100, 1));
            // An article with no dated open position gets today + 7.
            Assert.Equal(DateTime.Today.AddDays(7), new LieferterminErmittler().ErmittleNaechstenLiefertermin(Datenbank.Parameter, 999, 1));
        }

        [Fact]
        public void DispokopiererBuchtDieDisposDesQuellartikelsAufDieKopie()
        {
            _Grunddaten();
            // Target article 200 belongs to the same supplier 5 as source article 100.
            var kopie = new Artikeldaten
            {
                Grunddaten = new Agru { agru_key_agru = 200, agru_key_lief = 5 },
                Ausfuehrung = new Aaus { aaus_key_aaus = 1 },
                Artikelpreise = new Artikelpreise()
            };
            var fehler = new Dispokopierer().KopiereFuer(Datenbank.Parameter, 100, kopie, new DispoInfo());

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // The copy gets 3 pieces for pos 3 on order 500. That equals the source's outstanding
            // 5 − 2, not its ordered 5.
            Assert.Equal(3m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_menge FROM dbo.bpag WHERE bpag_bestnr = 500 AND bpag_key_agru = 200 AND bpag_pos_ref = 3")));
        }

        [Fact]
        public void DispoPreisAngleicherSchreibtNeuePreiseUndRabattschluessel()
        {
            _Grunddaten();
            // One price position (purchase 60 gross and 45 net, sale 120) and one discount line
            // "Messe" of 5.
            var artikel = new Artikel
            {
                Grunddaten = new Agru { agru_key_agru = 100 },
                Ausfuehrung = new Aaus { aaus_key_aaus = 1 },
                Artikelpreise = new Artikelpreise
                {
                    RabattListe = new List<RabattKalkulationPosition> { new RabattKalkulationPosition { Bez = "Messe", Rabatt = 5 } },
                    Preise = new System.Collections.ObjectModel.ObservableCollection<PreisPosition>
                    {
                        new PreisPosition { Ek = new Arek { arek_brutto = 60, arek_netto = 45, arek_ek_waer = "EUR" }, Vk = new Arvk { arvk_vk_soll = 120 } }
                    }
                }
            };
            // Reprices the single existing branch row of order 500 (position 1, branch 10, size
            // pos 3).
            var fehler = new DispoPreisAngleicher().PassePreisAnFuer(Datenbank.Parameter, artikel,
                new List<OffeneArtikelAuftragsPosition> { new OffeneArtikelAuftragsPosition { BestNr = 500, LfdNr = 1, KeyFili = 10, PosRef = 3 } });

            Assert.False(fehler.HatFehler(), fehler.ToString());
            // bpag_ek takes the net purchase price 45 rather than the gross 60.
            Assert.Equal(45m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_ek FROM dbo.bpag WHERE bpag_bestnr = 500")));
            Assert.Equal(120m, Convert.ToDecimal(Datenbank.Skalar("SELECT bpag_vk_soll_brutto FROM dbo.bpag WHERE bpag_bestnr = 500")));
            // The new bpag_key_prak points at a prak row holding the discount 5 from the article's
            // RabattListe.
            var keyPrak = Convert.ToInt32(Datenbank.Skalar("SELECT bpag_key_prak FROM dbo.bpag WHERE bpag_bestnr = 500"));
            Assert.Equal(5m, Convert.ToDecimal(Datenbank.Skalar("SELECT prak_rabatt FROM dbo.prak WHERE prak_key_prak = " + keyPrak)));
        }
    
        [Fact]
        public void MinMaxMengenMitOption579()
        {
            _Grunddaten();
            // With this option row present, the test expects a plus booking to also fill
            // abes_min_best and abes_max_best.
            Datenbank.Fuehre("INSERT INTO dbo.opti (opti_mandant, opti_option, opti_userid, opti_wert) VALUES (1, 579, '', '1')");
            var plus = new BuchungDispoPlus
            {
                Parameter = Datenbank.Parameter, KeyAgru = 100, KeyAaus = 1, Bestellnummer = 500,
                Positionen = new List<BuchungDispoPlusPosition> { new BuchungDispoPlusPosition { KeyFili = 11, PosRef = 4, Menge = 4 } }
            };
            // Branch 11 has no abes row before, so booking 4 pieces of size pos 4 there has to
            // create one.
            var ergebnis = new DispoImplementation().BucheDispoPlusUndDispoMinus(new List<BuchungDispoPlus> { plus }, null, null, null, null);

            Assert.False(ergebnis.Fehler.HatFehler(), ergebnis.Fehler.ToString());
            // The test expects a minimum of 3 and a maximum of 4 for the new row.
            Assert.Equal(3, Convert.ToInt32(Datenbank.Skalar("SELECT abes_min_best FROM dbo.abes WHERE abes_key_fili = 11 AND abes_pos_ref = 4")));
            Assert.Equal(4, Convert.ToInt32(Datenbank.Skalar("SELECT abes_max_best FROM dbo.abes WHERE abes_key_fili = 11 AND abes_pos_ref = 4")));
            // The dispo quantity equals the 4 pieces booked.
            Assert.Equal(4m, Convert.ToDecimal(Datenbank.Skalar("SELECT abes_m_dispo FROM dbo.abes WHERE abes_key_fili = 11 AND abes_pos_ref = 4")));
        }
    }
}
