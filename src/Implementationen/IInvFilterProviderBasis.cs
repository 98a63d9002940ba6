/*
 * Turns InvFilterParameter into a list of Filterkriterium.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvFilterProviderBasis
    {
        IList<Filterkriterium> ErstelleFilterFuer(InvFilterParameter filterParameter);
    }
}
