/*
 * Declares one Invoice update taking only server parameters and returning FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace Implementationen.EDI
{
    public interface IInvDatenAktualisierer
    {
        FehlerObjekt AktualisiereInvoice(ServerParameter serverParameter);
    }
}
