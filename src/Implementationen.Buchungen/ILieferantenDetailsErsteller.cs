/*
 * Declares two overloads of ErstelleListeFuer returning LieferantenBestellungDetails; they differ
 * only in the first list's element type, OffeneDispos or BuchungDispoMinusPosition.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen.Buchungen
{
    public interface ILieferantenDetailsErsteller
    {
        IList<LieferantenBestellungDetails> ErstelleListeFuer(IList<OffeneDispos> dispos, IList<OffeneDispos> dispoPositionen);
        IList<LieferantenBestellungDetails> ErstelleListeFuer(IList<BuchungDispoMinusPosition> dispoMinusPositionen, IList<OffeneDispos> offeneDisposPositionen);
    }
}
