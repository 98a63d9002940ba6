/*
 * Declares an update of several keyRvwp entries with one RvwListenUpdate, using an IRvwpService
 * passed through InitialisereService.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IRetourenAktualisierer
    {
        void InitialisereService(IRvwpService service);
        FehlerObjekt Aktualisiere(ServerParameter serverParameter, IList<int> keyRvwp, RvwListenUpdate updateParameter);
    }
}
