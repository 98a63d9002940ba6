/*
 * ErstelleBuchungenFuer returns nothing, and the two read-only lists of BuchungWareneingang and
 * BuchungWareneingangStorno are the interface's only outputs.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen.Buchungen
{
    public interface IWareneingangBuchungsAufteiler
    {
        IList<BuchungWareneingang> BuchungenWareneingang { get; }

        IList<BuchungWareneingangStorno> BuchungenWareneingangStorno { get; }

        void ErstelleBuchungenFuer(IList<BuchungWareneingang> buchungen);
    }
}
