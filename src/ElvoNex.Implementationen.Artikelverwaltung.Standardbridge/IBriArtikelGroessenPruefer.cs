using System.Collections.Generic;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Prüft die Verfuegbarkeit der von <see cref="IBridGroesseCsvZeilenWandler"/> erzeugten
    /// <see cref="Brie">importierte Größen</see>.
    /// </summary>
    public interface IBriArtikelGroessenPruefer
    {
        /// <summary>
        /// Prüft alle Konfektionsgrößenzeilen auf verfügbarkeit.
        /// </summary>
        /// <param name="serverParameter">Serverparameter.</param>
        /// <param name="importZeilen">Zu prüfende Konfektionsgrößenzeilen (<see cref="Brie"/>).</param>
        /// <param name="resourcenManager"></param>
        void Pruefe(ServerParameter serverParameter, IList<Brie> importZeilen, IWinWaResourcenManager resourcenManager);
    }
}
