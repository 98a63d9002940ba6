/*
 * Declares fetching a list of KennzahlenWerteBkor for an article, covering the requested BkorWerte
 * evaluations.
 */
using System.Collections.Generic;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenAuswertungBkor
    {
        IList<KennzahlenWerteBkor> ErmittleDatenFuer(ServerParameter parameter, Artikeldaten artikel, IList<BkorWerte> bkorWerte);
    }
}
