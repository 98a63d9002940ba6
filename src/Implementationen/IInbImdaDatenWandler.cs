/*
 * Splits a list of Imda, reports a FehlerObjekt, and exposes the resulting InbPositionen.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbImdaDatenWandler
    {
        IList<InbPosition> InbPositionen { get; }
        FehlerObjekt Zerlege(IList<Imda> imdaliste);
    }
}
