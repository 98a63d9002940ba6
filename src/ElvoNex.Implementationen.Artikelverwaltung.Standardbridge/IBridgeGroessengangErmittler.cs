using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Suche;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Looks up size search entries for given sizes, within a Groessengang or across them.
    /// </summary>
    public interface IBridgeGroessengangErmittler
    {
        /// <summary>
        /// Die gesuchten Groessen im Groessengang; ohne Groessengang im ersten, der sie alle hat.
        /// </summary>
        IList<BriGroesseSuche> LadeGroessenFuer(ServerParameter serverParameter, string groessengang, IList<string> groessen);
    }
}
