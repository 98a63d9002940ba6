/*
 * Completes a list of InbPosition entries in place and reports through a FehlerObjekt.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbPositionVervollstaendiger
    {
        FehlerObjekt Ergaenze(ServerParameter serverParameter, IList<InbPosition> inbPositionen);
    }
}
