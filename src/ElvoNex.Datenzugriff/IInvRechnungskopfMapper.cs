/*
 * Adds two calls: one marks a single invoice head, given by keyIvod and keyIvok, as done, and the
 * other resets the heads matched by filter criteria.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IInvRechnungskopfMapper : IDatenMapper<InvRechnungskopf>
    {
        FehlerObjekt SetzeAufErledigt(ServerParameter serverParameter, int keyIvod, short keyIvok);

        FehlerObjekt SetzeZurueck(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
    }
}
