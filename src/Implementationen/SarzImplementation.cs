/*
 * Service for Sarz records through SarzMapper, offering the full set of records under a second
 * method name.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class SarzImplementation : ImplementationenBasis<Sarz, SarzMapper>, ISarzService
    {
        public SarzImplementation() : base(new SarzMapper())
        {
        }

        /// <summary>Alle schon uebernommenen EANs des Mandanten.</summary>
        public IList<Sarz> HoleZugeordneteArtikel(ServerParameter serverParameter)
        {
            // No filter is added here; the result is exactly what HoleAlle returns for these
            // parameters.
            return HoleAlle(serverParameter);
        }
    }
}
