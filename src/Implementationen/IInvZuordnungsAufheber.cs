/*
 * Removes invoice assignments, either for individual InvRechnungsposition entries or for whole
 * InvRechnungskopf invoices, both under the same InvRechnungsBuchungsParameter.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvZuordnungsAufheber
    {
        FehlerObjekt HebeZuordnungenAuf(ServerParameter serverParameter, IList<InvRechnungsposition> rechnungspositionen, InvRechnungsBuchungsParameter buchungsParameter);
        /// <summary>
        /// Overload working at invoice header level instead of position level.
        /// </summary>
        FehlerObjekt HebeZuordnungenAuf(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter);
    }
}
