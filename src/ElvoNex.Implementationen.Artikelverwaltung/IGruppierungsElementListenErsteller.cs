/*
 * Declares turning an Arau list into GruppierungsElement entries;
 * GruppierungsElementListenErsteller holds the grouping rule.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IGruppierungsElementListenErsteller
    {
        IList<GruppierungsElement> ErstelleListe(IList<Arau> artikelnummerAufbau);
    }
}
