/*
 * Checks a list of InvWareneingang entries and reports through a FehlerObjekt.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvWareneingangsPruefer
    {
        FehlerObjekt PruefeWareneingaenge(ServerParameter serverParameter, IList<InvWareneingang> wareneingaenge);
    }
}
