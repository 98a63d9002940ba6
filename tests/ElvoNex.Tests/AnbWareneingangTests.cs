/*
 * Exercises goods receipt against the order data seeded by _Grunddaten. A receipt for order 600/1
 * is prepared, split, booked and then partly reversed. A receipt on an unknown order must leave
 * nothing behind. AnbBuchungsmengenErmittler is checked for how a corrected quantity splits
 * between the open order part, the surplus and a dispo reduction. Each test reads its results back
 * by SQL from the shared test database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.WinWa.Artikelverwaltung;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Implementationen.Buchungen;
using Xunit;

namespace ElvoNex.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other, which these shared
    /// tables need.
    /// </summary>
    [Collection("Datenbank")]
    public class AnbWareneingangTests
    {
        /// <summary>
        /// Order 600/1 for branch 10, size 3 of article 300 (supplier 77) has 5 ordered and 2
        /// received, so 3 are open. abes holds a dispo of 3 for that size.
        /// </summary>
        private static void _Grunddaten()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.wkop; DELETE FROM dbo.wpar; DELETE FROM dbo.wpag; DELETE FROM dbo.bpag; DELETE FROM dbo.abes;
                DELETE FROM dbo.agru WHERE agru_key_agru = 300;
                INSERT INTO dbo.agru (agru_mandant, agru_key_agru, agru_key_lief) VALUES (1, 300, 77);
                INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus, bpag_menge, bpag_eing_menge)
                    VALUES (1, 600, 1, 10, 3, 300, 1, 5, 2);
                INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_dispo) VALUES (1, 10, 300, 1, 3, 3)");
        }

        /// <summary>
        /// WeMenge is derived so that WeMenge plus offen gives the ordered 5; for example, offen 3
        /// gives WeMenge 2.
        /// </summary>
        private static AnbPosition _AnbPosition(int offen)
        {
            return new AnbPosition
            {
                BestellNr = 600, LfdNr = 1, KeyAgru = 300, KeyAaus = 1, KeyFili = 10,
                Groessen = new List<AnbPositionGroesse> { new AnbPositionGroesse { PosRef = 3, Menge = 5, WeMenge = 5 - offen, Offen = offen, EkNetto = 20, EkBrutto = 25, VkAkt = 60 } }
            };
        }

        [Fact]
        public void WareneingangDerAnbPositionBuchtBestandUndDispoUndLaesstSichStornieren()
        {
            _Grunddaten();
            var vorbereiter = new WareneingangsDatenVorbereiter();
            vorbereiter.Wandle(new List<AnbPosition> { _AnbPosition(3) }, new WareneingangsBuchnungsEinstellungen { Eingangsdatum = new DateTime(2026, 3, 1), LieferscheinNr = "LS1" }, false);
            var wareneingang = vorbereiter.WareneingangsdatenListe.Single();
            var buchung = new WareneingangBuchungErsteller().ErstelleBuchungAus(Datenbank.Parameter, new WareneingangBuchungsParameter
            {
                Artikel = wareneingang.Artikel, Mengen = wareneingang.Buchungsmengen, Bestellkonditionen = wareneingang.Bestellkonditionen,
                BestNr = wareneingang.BestellNr, LfdNr = wareneingang.LfdNr, LieferscheinNr = wareneingang.LieferscheinNr,
                Liefertermin = wareneingang.Liefertermin, DruckVorgabe = new DruckVorgabe(), DisposSindAbgeglichen = true
            }, true);
            var aufteiler = new WareneingangBuchungsAufteiler();
            aufteiler.ErstelleBuchungenFuer(new List<BuchungWareneingang> { buchung });

            var service = new WareneingangImplementation();
            Assert.False(service.Buche(aufteiler.BuchungenWareneingang).HatFehler());
            Assert.False(service.BuchungsergebnisListe.Single().Buchungsfehler.HatFehler());
            // The booking turns the 3 open units into a receipt. Supplier and delivery note go to
            // wkop, and quantity, EK net and current VK go to wpag.
            Assert.Equal("77:LS1", Datenbank.Skalar("SELECT wkop_key_lief || ':' || wkop_lieferscheinnr FROM dbo.wkop"));
            Assert.Equal("10/3:3.00:20.00:60.00", Datenbank.Skalar("SELECT wpag_key_fili || '/' || wpag_pos_ref || ':' || wpag_menge || ':' || wpag_ek_netto || ':' || wpag_vk_akt FROM dbo.wpag"));
            // Stock rises by 3 and the dispo of 3 is used up.
            Assert.Equal("3.000:0.000", Datenbank.Skalar("SELECT abes_m_bestand || ':' || abes_m_dispo FROM dbo.abes"));
            // bpag_eing_menge goes from 2 to 5, so the position is no longer open.
            Assert.Equal(5m, Datenbank.Skalar("SELECT bpag_eing_menge FROM dbo.bpag"));

            // Storno: eine negative Menge wird je Filiale eine Storno-Buchung auf die wpag; mehr als eingegangen geht nicht
            var keyWpag = Convert.ToInt32(Datenbank.Skalar("SELECT wpag_key_wpag FROM dbo.wpag"));
            // The stored wpag key tells the reversal which receipt row it refers to.
            buchung.Positionen = new List<BuchungWareneingangPosition> { new BuchungWareneingangPosition { KeyFili = 10, PosRef = 3, Menge = -1, KeyWpag = keyWpag } };
            aufteiler.ErstelleBuchungenFuer(new List<BuchungWareneingang> { buchung });
            // Only the reversal list is filled; the receipt list stays empty.
            Assert.Empty(aufteiler.BuchungenWareneingang);
            Assert.False(new WareneingangStornoImplementation().Buche(aufteiler.BuchungenWareneingangStorno).HatFehler());
            // Reversing 1 of the 3 leaves 2 on wpag and 2 in stock.
            Assert.Equal("2.00:2.000", Datenbank.Skalar("SELECT wpag_menge || ':' || abes_m_bestand FROM dbo.wpag, dbo.abes"));
            aufteiler.BuchungenWareneingangStorno.Single().Positionen.Single().Menge = 5;
            // A reversal of 5 exceeds the 2 still booked, so it reports an error and both values
            // stay at 2.
            Assert.True(new WareneingangStornoImplementation().Buche(aufteiler.BuchungenWareneingangStorno).HatFehler());
            Assert.Equal("2.00:2.000", Datenbank.Skalar("SELECT wpag_menge || ':' || abes_m_bestand FROM dbo.wpag, dbo.abes"));
        }

        [Fact]
        public void WareneingangAufEinenFehlendenAuftragWirdZurueckgerollt()
        {
            _Grunddaten();
            var buchung = new BuchungWareneingang
            {
                Parameter = Datenbank.Parameter, KeyAgru = 300, KeyAaus = 1, EingangsDatum = new DateTime(2026, 3, 1),
                Positionen = new List<BuchungWareneingangPosition> { new BuchungWareneingangPosition { KeyFili = 10, PosRef = 3, Menge = 1, BestNr = 999, LfdNr = 1, KeyFiliBst = 10 } }
            };
            var service = new WareneingangImplementation();
            // Order 999 has no size 3 for branch 10, so the booking fails with this message.
            Assert.Equal("Im Auftrag 999/1 gibt es die Groesse 3 der Filiale 10 nicht.", service.Buche(new List<BuchungWareneingang> { buchung }).Fehlermeldungen.Single().Fehlermeldung);
            Assert.True(service.BuchungsergebnisListe.Single().Buchungsfehler.HatFehler());
            // No header row is left and stock stays 0, so the failed booking left nothing behind.
            // COUNT arrives as a long.
            Assert.Equal(0L, Datenbank.Skalar("SELECT COUNT(*) FROM dbo.wkop"));
            Assert.Equal(0m, Datenbank.Skalar("SELECT abes_m_bestand FROM dbo.abes"));

            // Bricht das Aufteilen ab (eine Buchung ohne Positionen), meldet die Buchung einen Fehler
            var ohnePositionen = new BuchungWareneingang { Parameter = Datenbank.Parameter, KeyAgru = 300, KeyAaus = 1 };
            Assert.True(new WareneingangBuchungsImplementation().Buche(new List<BuchungWareneingang> { buchung, ohnePositionen }, false).HatFehler());
        }

        [Fact]
        public void MengenkorrekturTeiltInWareneingangUndDispoMinusAuf()
        {
            var ermittler = new AnbBuchungsmengenErmittler();
            // BestKeyFili 10 matches the branch of the position. RestDisposStornieren asks for an
            // unfilled open rest to be cancelled.
            var parameter = new WareneingangBuchungsParameter { BestKeyFili = 10, RestDisposStornieren = true };

            // mehr als offen: der offene Teil auf die Dispo, der Rest ohne
            ermittler.Ermittle(_AnbPosition(2), new List<Buchungsmenge> { new Buchungsmenge { FiliKey = 10, PosRef = 3, Menge = 5 } }, parameter);
            // With 2 open and 5 booked, 2 go against the order and the remaining 3 follow as a
            // separate quantity.
            Assert.Equal(new[] { 2m, 3m }, ermittler.WareneingangsMengen.Select(x => x.Menge));
            Assert.Empty(ermittler.DispoMinusMengen);

            // weniger als offen: der Rest der Dispo wird storniert
            ermittler.Ermittle(_AnbPosition(2), new List<Buchungsmenge> { new Buchungsmenge { FiliKey = 10, PosRef = 3, Menge = 1 } }, parameter);
            // With 2 open and 1 booked, 1 is received and the missing 1 is handed on as a dispo
            // reduction.
            Assert.Equal(1m, ermittler.WareneingangsMengen.Single().Menge);
            var dispoMinus = new DispoMinusBuchungErsteller().ErstelleDispoMinusBuchungen(Datenbank.Parameter, ermittler.DispoMinusMengen,
                new Bestellkonditionen { KeyAgru = 300, KeyAaus = 1 }, null, 600, 1).Single();
            // Reads as branch 10, size 3, quantity 1, order 600/1.
            Assert.Equal("10:3:1:600/1", dispoMinus.KeyFili + ":" + string.Join(",", dispoMinus.Positionen.Select(x => x.PosRef + ":" + x.Menge + ":" + x.Bestellnummer + "/" + x.LaufendeNummer)));
        }
    }
}
