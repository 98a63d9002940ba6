/*
 * Creates Wezi assignments between one invoice position and a list of goods receipts; errors
 * surface through the read-only Fehler property.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvZuordnungsErsteller
    {
		FehlerObjekt Fehler { get; }
        IList<Wezi> ErstelleZuordnungen(ServerParameter serverParameter, InvRechnungsposition rechnungsposition,
            IList<InvWareneingang> wareneingaenge);
    }
}
