/*
 * Contract that converts rabf discount rows into rows of type T.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IRabattWandler
    {
        IList<T> Wandle<T>(IList<Rabf> rabatte) where T : new();
    }
}
