/*
 * Contract for assigning goods receipts to invoices given by key pairs, returning the errors.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvoicWeZuordner
    {
        FehlerObjekt WeiseZu(ServerParameter serverParameter, IList<InvRechnungsSchluesseln> rechnungen);
    }
}
