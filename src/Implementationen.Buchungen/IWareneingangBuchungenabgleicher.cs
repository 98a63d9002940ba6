/*
 * Declares one void GleicheAb over a BuchungWareneingang list; nothing is returned.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen.Buchungen
{
    public interface IWareneingangBuchungenabgleicher
    {
        void GleicheAb(IList<BuchungWareneingang> buchungen);
    }

}
