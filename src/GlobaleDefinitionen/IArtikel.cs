namespace GlobaleDefinitionen
{
    /// <summary>Was am Artikel die Originalwerte (Farbe, Material) traegt: seine Ausfuehrung und ihre Attribute.</summary>
    public interface IArtikel
    {
        Aaus Ausfuehrung { get; set; }
        Attr Attribute { get; set; }
    }
}
