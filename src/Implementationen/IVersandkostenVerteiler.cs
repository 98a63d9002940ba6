/*
 * Declares Verteile of a nullable versandkostenZuVerteilen amount over Rvwp entries, returning
 * nothing.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IVersandkostenVerteiler
    {
        void Verteile(IList<Rvwp> retouren, decimal? versandkostenZuVerteilen);
    }
}
