namespace Implementationen
{
    /// <summary>Parameter der Prozedur, die die Artikelpreise der Artikel um einen Rabatt reduziert.</summary>
    public interface IBuchungsparameterReduziereArtikelpreise
    {
        int? KeyPrak { get; set; }
        decimal Rabatt { get; set; }
        /// <summary>agru-Schluessel, durch Komma getrennt.</summary>
        string ListeKeyAgru { get; set; }
    }
}
