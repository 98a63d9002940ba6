/*
 * Creates one IBuchung for an InbPosition.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbBuchungErsteller
    {
        IBuchung ErstelleBuchungFuer(ServerParameter serverParameter, InbPosition inbPosition);
    }
}
