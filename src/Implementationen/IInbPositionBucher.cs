/*
 * Books an InbPosition and, separately, sets its status to done; each returns a FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbPositionBucher
    {
        FehlerObjekt Buche(ServerParameter serverParameter, InbPosition inbPosition);
        FehlerObjekt SetzeStatusAufErledigt(ServerParameter serverParameter, InbPosition inbPosition);
    }
}
