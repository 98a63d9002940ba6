/*
 * Declares converting a sort string with respect to the display fields in use.
 */
using System.Collections.Generic;

namespace ElvoNex.Implementationen
{
    public interface IMpaPreissortierungStringWandler
    {
        string WandleSortierString(IList<string> benutzteAnzeigeFelder, string sortierung);
    }
}
