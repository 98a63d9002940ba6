namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Interfaces
{
    /// <summary>Ein exportierter Artikel, dessen Bilder kopiert werden: Artikel, Ausfuehrung, Anzahl der Bilder und Identnummer.</summary>
    public interface IExportArtikelFuerBildKopierer
    {
        int KeyAgru { get; }
        byte KeyAaus { get; }
        /// <summary>
        /// A byte, so there can be at most 255 images per article.
        /// </summary>
        byte AnzahlBilder { get; }
        int IdentNr { get; }
    }
}
