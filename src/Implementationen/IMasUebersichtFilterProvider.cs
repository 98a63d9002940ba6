/*
 * Builds a Filterkriterium list from server parameters and a
 * MasMerkmalsbearbeitungFilterParameter.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IMasUebersichtFilterProvider
    {
        IList<Filterkriterium> ErstelleFilterFuer(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter);
    }
}
