namespace GlobaleDefinitionen
{
    /// <summary>
    /// Welche Auswertung der Bestandsbuchungen (bkor) ein Kennzahlenberechner braucht. KennzahlenAuswertungBkorFilterFabrik
    /// kennt Filter nur fuer die ersten acht; fuer die anderen wirft sie ArgumentOutOfRangeException.
    /// </summary>
    public enum BkorWerte
    {
        Bestand,
        Lager,
        Bestellt,
        Retourenquote,
        VerkaufUndRetourenMenge,
        Dispo,
        VerkaufEkWert,
        Verfuegbar,
        UmsWaehr,
        VkBestand,
        EkVerkauf,
        LagerwertBilanzierung,
        LagerwertVerkauf,
        LagerwertZugangAG,
        LagerwertZugangBemerkung,
        LetzterVerkauf,
        LetzterDispo
    }
}
