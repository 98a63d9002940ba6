/*
 * Extends a list of Akek purchase conditions by condition groups, which are then exposed through
 * Konditionsgruppen.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IEinkaufsKonditionenErweiterer
    {
        IList<Akek> Konditionsgruppen { get; }

        void ErweitereUmKonditionsgruppen(ServerParameter serverParameter, KonditionFilterParameter filterParameter,
            IList<Akek> einkaufsKonditionen);
    }
}
