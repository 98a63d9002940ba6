namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>Die Formeln der Artikelkennzahlen (Prozentwerte in Prozent, ungerundet).</summary>
    public class KennzahlenBerechner : IKennzahlenBerechner
    {
        /// <summary>Abverkaufsquote: verkaufte Menge / (verkaufte Menge + Bestand) * 100.</summary>
        public decimal BerechneAq(decimal umsatz, decimal bestand)
        {
            return _Teile(umsatz * 100m, umsatz + bestand);
        }

        /// <summary>Deckungsbeitrag: (VK-Ist netto - EK der verkauften Ware) / EK des Bestands * 100.</summary>
        public decimal BerechneDeckungsbeitrag(decimal ekVerkauf, decimal vkIstNetto, decimal ekBestand)
        {
            return _Teile((vkIstNetto - ekVerkauf) * 100m, ekBestand);
        }

        /// <summary>Retourenquote: Retourenmenge / Verkaufsmenge * 100.</summary>
        public decimal BerechneRetourenquote(decimal verkaufsMenge, decimal retourenMenge)
        {
            return _Teile(retourenMenge * 100m, verkaufsMenge);
        }

        /// <summary>Umschlagshaeufigkeit: EK netto des Abgangs / EK brutto von Lager und Bestellung.</summary>
        public decimal BerechneTurnoverrate(decimal bruttoEkWert, decimal nettoEkWert)
        {
            return _Teile(nettoEkWert, bruttoEkWert);
        }

        /// <summary>Rohgewinn in Prozent: (VK-Ist netto - EK netto) / VK-Ist netto (oder brutto) * 100.</summary>
        public decimal BerechneProfit(decimal vkIstNetto, decimal vkIstBrutto, decimal nettoEkWert, bool rohgewinnInProzentVomVkNetto)
        {
            return _Teile((vkIstNetto - nettoEkWert) * 100m, rohgewinnInProzentVomVkNetto ? vkIstNetto : vkIstBrutto);
        }

        /// <summary>Rohgewinn als Betrag: VK-Ist netto - EK netto.</summary>
        public decimal BerechneProfitValue(decimal vkIstNetto, decimal nettoEkWert)
        {
            return vkIstNetto - nettoEkWert;
        }

        /// <summary>Rentabilitaet: (VK-Ist netto - EK netto des Verkaufs) / EK brutto der Zugaenge * 100.</summary>
        public decimal BerechneProfitability(decimal bruttoEkWert, decimal nettoEkWert, decimal vkIstNettoWert)
        {
            return _Teile((vkIstNettoWert - nettoEkWert) * 100m, bruttoEkWert);
        }

        private static decimal _Teile(decimal zaehler, decimal nenner)
        {
            return nenner == 0m ? 0m : zaehler / nenner;
        }
    }
}
