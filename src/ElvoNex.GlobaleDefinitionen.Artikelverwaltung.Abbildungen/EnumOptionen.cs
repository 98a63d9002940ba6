namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen
{
    /// <summary>Optionsnummern (Tabelle opti), die die Artikelkennzahlen lesen.</summary>
    public enum EnumOptionen : short
    {
        /// <summary>Rohgewinn in Prozent vom VK netto ("1") statt vom VK brutto ("0"); ArtikelKennzahlenBerechnerProfit.</summary>
        Rohgewinn = 318
    }
}
