/*
 * Builds a Filterkriterium list from server parameters and a RvwUebersichtFilterParameter.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IRvwUebersichtFilterProvider
    {
        IList<Filterkriterium> ErstelleFilterFuer(ServerParameter parameter, RvwUebersichtFilterParameter filterParameter);
    }
}
