/*
 * Factory contract extending IFabrik with a list of figure names.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenFabrik : IFabrik
    {
        IList<string> ErmittleKennzahlenListe();
    }
}
