using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Erstellt <see cref="ArtikelNummerErstellerParameter"> eine artikelnummer</see>
    /// aus einem <see cref="Brie">Importierten artikeln</see>.
    /// </summary>
    public interface INachArtikelNummerErstellerParameterUmsetzer
    {
        /// <summary>
        /// Setzt die <see cref="Brie"/>-Elementtypen in die Artikelnummerbestandteile um,
        /// die zur Erzeugung der Artikelnr nötig sind.
        /// </summary>
        /// <param name="brie">Der umzusetzende <see cref="Brie"/>-Datensatz.</param>
        /// <returns><see cref="ArtikelNummerErstellerParameter"/>.</returns>
        ArtikelNummerErstellerParameter SetzeUm(Brie brie);
    }
}
