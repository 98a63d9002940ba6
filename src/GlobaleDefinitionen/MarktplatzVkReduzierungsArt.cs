namespace GlobaleDefinitionen
{
    /// <summary>
    /// Wie der neue Marktplatzpreis aus dem VK akt. wird: um WertPreisSenkung Prozent oder Euro gesenkt, oder WertPreisSenkung selbst.
    /// ReduzierungVkMerkmalsArtikel nimmt den Marktplatzpreis wieder heraus, so dass der VK des Artikels gilt.
    /// </summary>
    public enum MarktplatzVkReduzierungsArt
    {
        Prozent = 0,
        Betrag = 1,
        FesterPreis = 2,
        ReduzierungVkMerkmalsArtikel = 3
    }
}
