/*
 * Works out a total discount percentage for one branch and turns it into net purchase prices.
 * BerechneRabatt passes a running total through _WendeAn in a fixed order: leading extra
 * discounts, then the conditions chosen and sorted by _GueltigeKonditionen, then trailing extra
 * discounts. BerechneEkNetto applies that total to a gross price and adds costs, and
 * BerechneEkNettoFuer does so for each position. Order matters because additive and chained steps
 * do not commute: additive 10 then chained 10 gives 10 + 9 = 19, while the reverse gives 10 + 10 =
 * 20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Rechnet den Gesamtrabatt einer Rabattkette: Zusatzrabatte "am Anfang", dann die aktiven Konditionen der Filiale
    /// (ohne Auftrags-/Artikelrabatt raba 1/2 und ohne die Konditionsgruppe des Lieferanten raba 15 ohne Artikel),
    /// akek_anfang zuerst, dann nach akek_lfdnr, dann die uebrigen Zusatzrabatte. Additiv: Prozent addieren;
    /// sonst Kettenrabatt auf den Rest (wie LieferantenRabattErmittler), je auf 2 Stellen gerundet.
    /// </summary>
    public class DispoPlusEkNettoBerechner : IDispoPlusEkNettoBerechner
    {
        public decimal BerechneRabatt(int keyFili, ErweiterteRabattParameter rabattParameter)
        {
            if (rabattParameter == null)
            {
                // No parameters means no discount, so the net price is gross plus costs.
                return 0m;
            }
            var zusatz = rabattParameter.Zusatzrabatte ?? new ErweiterteZusatzrabatte();
            var gesamt = 0m;
            if (zusatz.AuftragsrabattAmAnfang)
                gesamt = _WendeAn(gesamt, zusatz.Auftragsrabatt, zusatz.SummierungsArtAuftrag == RabattSummierungsArt.Summierung);
            if (zusatz.ArtikelrabattAmAnfang)
                gesamt = _WendeAn(gesamt, zusatz.Artikelrabatt, zusatz.SummierungsArtArtikel == RabattSummierungsArt.Summierung);
            foreach (var kondition in _GueltigeKonditionen(keyFili, rabattParameter.AkekListe))
            {
                gesamt = _WendeAn(gesamt, kondition.akek_rabatt, kondition.akek_additiv);
            }
            if (!zusatz.AuftragsrabattAmAnfang)
                gesamt = _WendeAn(gesamt, zusatz.Auftragsrabatt, zusatz.SummierungsArtAuftrag == RabattSummierungsArt.Summierung);
            if (!zusatz.ArtikelrabattAmAnfang)
                gesamt = _WendeAn(gesamt, zusatz.Artikelrabatt, zusatz.SummierungsArtArtikel == RabattSummierungsArt.Summierung);
            return gesamt;
        }

        public decimal BerechneEkNetto(int keyFili, decimal ekBrutto, decimal kosten, ErweiterteRabattParameter rabattParameter)
        {
            var rabatt = BerechneRabatt(keyFili, rabattParameter);
            // Costs are added after the discount, so they are never discounted: gross 200,
            // discount 14.5 and costs 3 give 200 × 85.5 / 100 + 3 = 174.
            return Math.Round(ekBrutto * (100m - rabatt) / 100m + kosten, 2);
        }

        public void BerechneEkNettoFuer(IEnumerable<BuchungDispoPlusPosition> positionen, ErweiterteRabattParameter rabattParameter)
        {
            foreach (var position in positionen ?? new List<BuchungDispoPlusPosition>())
            {
                // The discount is recomputed per position because the chosen conditions depend on
                // the position's branch.
                position.EkNetto = BerechneEkNetto(position.KeyFili, position.EkBrutto, position.EkKosten, rabattParameter);
            }
        }

        private static IEnumerable<Akek> _GueltigeKonditionen(int keyFili, IEnumerable<Akek> konditionen)
        {
            // A null list gives no conditions. A condition without a branch applies to every
            // branch, and one with a branch applies only to that branch. ToList fixes the sorted
            // result once.
            return (konditionen ?? new List<Akek>())
                .Where(k => k != null
                            && k.akek_aktiv
                            && k.Status != ElementStatus.LeereElement
                            && k.Status != ElementStatus.Geloescht
                            && k.akek_key_raba != 1
                            && k.akek_key_raba != 2
                            && !(k.akek_key_raba == 15 && !k.akek_key_agru.HasValue)
                            && (!k.akek_key_fili.HasValue || k.akek_key_fili.Value == keyFili))
                .OrderByDescending(k => k.akek_anfang)
                .ThenBy(k => k.akek_lfdnr)
                .ToList();
        }

        private static decimal _WendeAn(decimal gesamt, decimal rabatt, bool additiv)
        {
            if (rabatt == 0m)
            {
                return gesamt;
            }
            // Chained example: total 10 and discount 5 give 10 + round(90 / 100 × 5, 2) = 14.5,
            // while additive gives 15. Math.Round without a mode rounds midpoints to even.
            return additiv ? gesamt + rabatt : gesamt + Math.Round((100m - gesamt) / 100m * rabatt, 2);
        }
    }
}
