/*
 * Checks uniqueness of article numbers between two Brie lists and returns a bool; a resources
 * manager is supplied separately.
 */
using System.Collections.Generic;

using ElvoNex.Resourcen;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBrieArtikelnummerAufEindeutigkeitPruefer
    {
        void InitialisiereResourcenManager(IWinWaResourcenManager resourcenManager);
        bool Pruefe(IList<Brie> artikel, IList<Brie> brieListe);
    }
}
