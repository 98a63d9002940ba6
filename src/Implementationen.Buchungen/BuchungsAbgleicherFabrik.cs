/*
 * Picks the reconciler for a dispo allocation status. Free allocation, fixed assortment, and both
 * combined each get their own reconciler, created new on every call. Any other value throws
 * ArgumentOutOfRangeException naming the parameter.
 */
namespace Implementationen.Buchungen
{
    using System;
    using GlobaleDefinitionen;

    public class BuchungsAbgleicherFabrik : IBuchungsAbgleicherFabrik
    {
        public IBuchungsAbgleicherBasis ErzeugeAbgleichHelper(DispoEinteilung offeneDisposStatus)
        {
            switch (offeneDisposStatus)
            {
                case DispoEinteilung.FreieEinteilung:
                    return new AbgleicherFuerFreieEinteilung();
                case DispoEinteilung.Festsortiment:
                    return new AbgleicherFuerSortiment();
                case DispoEinteilung.FestsortimentUndFreieEinteilung:
                    return new AbgleicherFuerSortimentsUndFreieEinteilung();
                default:
                    throw new ArgumentOutOfRangeException("offeneDisposStatus");
            }
        }
    }
}
