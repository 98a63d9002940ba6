/*
 * Declares a copy operation over a whole BuchungDispoMinusPosition list, returning a list of the
 * same type.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IBuchungDispoMinusPositionFabrik
    {
        IList<BuchungDispoMinusPosition> ErstelleKopie(IList<BuchungDispoMinusPosition> original);
    }
}
