using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using Implementationen.Artikelverwaltung;

namespace ElvoNex.Implementationen.Artikelverwaltung.Schaufenster
{
    /// <summary>Die CSV des ElvoNex-Schaufensters, das an mehrere Marktplaetze verkauft: mit den Marktplatzpreisen.</summary>
    public class ElvoNexSchaufensterArtikelCsvWandler : SchaufensterArtikelCsvWandler
    {
        /// <summary>
        /// Keeps every column of the base row and adds only the marketplace prices.
        /// </summary>
        protected override SchaufensterArtikelCsv _ErstelleZeile(SchaufensterArtikelExport artikel)
        {
            var zeile = base._ErstelleZeile(artikel);
            zeile.Marktplatzpreise = artikel.Marktplatzpreise;
            return zeile;
        }
    }
}
