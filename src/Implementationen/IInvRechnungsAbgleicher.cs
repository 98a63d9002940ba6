/*
 * Matches InvRechnungskopf invoices under InvRechnungsBuchungsParameter and returns a
 * FehlerObjekt; InitialisiereImplementation supplies the IDbZugriff.
 */
using System.Collections.Generic;

using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvRechnungsAbgleicher
    {
        FehlerObjekt GleicheAb(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter);
        void InitialisiereImplementation(IDbZugriff dbZugriff);
    }
}
