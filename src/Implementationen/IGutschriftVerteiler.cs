/*
 * Spreads a decimal credit amount over the selected return keys and returns Rvwp records.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IGutschriftVerteiler
    {
        IList<Rvwp> Verteile(ServerParameter serverParameter, decimal gutschriftZuVerteilen, IList<int> ausgewaehlteRetourenKeys);
    }
}
