using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>Ein Bestandteil der Artikelnummer: wo er steht (StartPos ab 1), wie lang er ist und welchen Wert er in einer neuen Nummer hat.</summary>
    public interface IArtikelNrElement
    {
        ArtikelNrBestandteilTyp Typ { get; }
        /// <summary>
        /// StartPos is 1-based, so readers subtract 1 before Substring, as WarengruppenPruefer
        /// does.
        /// </summary>
        byte StartPos { get; set; }
        byte AnzahlStellen { get; set; }
        string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter);
    }
}
