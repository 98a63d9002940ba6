/*
 * Declares building the list of article-number parts from an Arau layout list.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelnummerBestandteileFabrik
    {
        IList<IArtikelnummerBestandteil> ErzeugeFuer(IList<Arau> artikelnummerAufbau);
    }
}
