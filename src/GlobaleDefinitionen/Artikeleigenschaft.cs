namespace GlobaleDefinitionen
{
    /// <summary>Eine Eigenschaft, die in der Artikelnummer stehen kann; der Wert ist das Element im Artikelnummernaufbau (arau_element).</summary>
    public enum Artikeleigenschaft
    {
        Keine = 0,
        Farbe = 1,
        Material = 2,
        Form = 3,
        Weite = 4,
        Absatz = 5,
        Futter = 6,
        Sohle = 7,
        Erlebnis = 8,
        Branche = 9,
        fedasKategorie = 15,
        fedasErlebnis = 16,
        fedasHauptprodukt = 17,
        fedasUntergruppe = 18,
        fedasText = 19,
        Saison = 100,
        Hersteller = 101,
        Warengruppe = 102,
        Lfdnr = 200,
        laufendeNummer = Lfdnr,
        Eigenschaft200 = Lfdnr,
        SonderzeichenMinus = 201,
        SonderzeichenPlus = 202,
        SonderzeichenUnterstrich = 203,
        SonderzeichenPunkt = 204
    }
}
