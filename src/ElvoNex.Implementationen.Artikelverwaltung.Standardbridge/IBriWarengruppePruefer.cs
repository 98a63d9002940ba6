using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Unlike IBriArtikelGroessenPruefer, whose Pruefe returns void, this check reports its outcome
    /// for the product group rows as an Ergebnis.
    /// </summary>
    public interface IBriWarengruppePruefer
    {
        /// <summary>
        /// Prüft die Verfuegbarkeit der von <see cref="IBridGroesseCsvZeilenWandler"/> erzeugten
        /// <see cref="Brie">importierte Werengruppe</see>.
        /// </summary>
        /// <param name="serverParameter">Serverparameter.</param>
        /// <param name="importZeilen">Zu prüfende Konfektionsgrößenzeilen (<see cref="Brie"/>).</param>
        Ergebnis Pruefe(ServerParameter serverParameter,IList<Brie> importZeilen);
    }
}
