/*
 * Declares one method taking a single BuchungDispoMinusPosition and OffeneDispos, returning an
 * OffeneDispos list.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen.Buchungen
{
    public interface IFreieEinteilungsgroessePruefer
    {
        IList<OffeneDispos> ErstelleListeOffenerDisposUndGruppiertNachLieferanten(BuchungDispoMinusPosition groesse, IList<OffeneDispos> offeneDispos);
    }
}
