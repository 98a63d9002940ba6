/*
 * Books the cancellation of one InvRechnungskopf and returns nothing.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvStornoRechnugBucher
    {
        void Buche(ServerParameter serverParameter, InvRechnungskopf kopf);
    }
}
