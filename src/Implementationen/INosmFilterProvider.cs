/*
 * Builds a Filterkriterium list from server parameters and a NosmFilterParameter.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM;
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface INosmFilterProvider
    {
        IList<Filterkriterium> ErstelleFilterFuer(ServerParameter parameter, NosmFilterParameter filterParameter);
    }
}
