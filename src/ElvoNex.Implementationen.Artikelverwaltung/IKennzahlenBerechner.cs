/*
 * Contract for the article key-figure formulas: each takes already aggregated quantities or values
 * and returns an unrounded decimal.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>Die Formeln der Artikelkennzahlen; jede gibt 0, wo ihr Nenner 0 ist.</summary>
    public interface IKennzahlenBerechner
    {
        decimal BerechneAq(decimal umsatz, decimal bestand);

        decimal BerechneDeckungsbeitrag(decimal ekVerkauf, decimal vkIstNetto, decimal ekBestand);

        decimal BerechneRetourenquote(decimal verkaufsMenge, decimal retourenMenge);

        decimal BerechneTurnoverrate(decimal bruttoEkWert, decimal nettoEkWert);

        /// <summary>
        /// In KennzahlenBerechner the flag picks the denominator: net actual sales when true, gross
        /// actual sales when false.
        /// </summary>
        decimal BerechneProfit(decimal vkIstNetto, decimal vkIstBrutto, decimal nettoEkWert, bool rohgewinnInProzentVomVkNetto);

        /// <summary>
        /// This is the only formula without a division, so it can also return a negative amount.
        /// </summary>
        decimal BerechneProfitValue(decimal vkIstNetto, decimal nettoEkWert);

        decimal BerechneProfitability(decimal bruttoEkWert, decimal nettoEkWert, decimal vkIstNettoWert);
    }
}
