using System.Collections.Generic;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Prüft die Verfuegbarkeit des Artikelbildes aus der Hinterlegten <see cref="Brie.ArtikelbildLong"> artikelbild</see> im <see cref="DirectoryExtern">Bildpfad</see>.
    /// </summary>
    public interface IBriArtikelEigenschaftPruefer
    {
        /// <summary>
        /// Prüft alle Artikelbilder auf verfügbarkeit vom Bildpfad <see cref="DirectoryExtern"/>.
        /// </summary>
        /// <param name="importZeilen">Zu prüfende Artikelbildzeilen (<see cref="Brie"/>).</param>
        /// <param name="resourcenManager">Resourcenmanager</param>
        void Pruefe(IList<Brie> importZeilen, IWinWaResourcenManager resourcenManager);
    }
}
