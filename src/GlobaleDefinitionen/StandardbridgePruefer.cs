namespace GlobaleDefinitionen
{
    /// <summary>Die Pruefer einer Standardbridge-Zeile (BrieSatzPruefer); Namen, die denselben Pruefer meinen, teilen sich einen Wert.</summary>
    public enum StandardbridgePruefer
    {
        Absatz,
        ArtikelNr,
        Erlebnis,
        Farben,
        Form,
        Futter,
        Groessen,
        Hersteller_ArtikelNr,
        Hersteller,
        Material,
        PrueferMaterial = Material,
        Shoptext,
        Saison,
        Sohle,
        Warengruppen,
        PrueferWarengruppe = Warengruppen,
        Weiten,
        EKBruttoPruefer,
        VkSoll,
        Filiale
    }
}
