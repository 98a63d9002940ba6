namespace GlobaleDefinitionen
{
    /// <summary>Welche Reduzierungsmatrix: ihr Name ist Teil des Makro-Schluessels ("ReduzierungsMatrix" + Typ).</summary>
    public enum ReduzierungsMatrixTyp
    {
        Standard,
        Bestand,
        MarktplatzEk
    }
}
