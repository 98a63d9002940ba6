/*
 * Extends IDatenMapper<Rabf> with a call that replaces a whole Rabf list at once.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRabfMapper : IDatenMapper<Rabf>
    {
        FehlerObjekt ErsetzeListe(ServerParameter serverParameter, IList<Rabf> liste);
    }
}
