/*
 * Declares a check over a list of imported Brie rows that reports through an Ergebnis.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public interface IBriArtikelPruefer
    {
        Ergebnis Pruefe(ServerParameter serverParameter, IList<Brie> importZeilen);
    }
}
