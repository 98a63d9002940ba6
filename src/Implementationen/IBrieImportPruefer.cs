/*
 * Checks and updates the Brie data of one keyBrik, returning the list inside an Ergebnis.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBrieImportPruefer
    {
        Ergebnis<List<Brie>> PruefeUndAktualisiereDaten(ServerParameter serverParameter, int keyBrik);
    }
}
