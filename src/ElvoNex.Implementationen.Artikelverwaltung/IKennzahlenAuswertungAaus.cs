/*
 * Declares fetching a KennzahlenWerteAaus result for an Artikeldaten object, given server
 * parameters.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenAuswertungAaus
    {
        KennzahlenWerteAaus ErmittleDaten(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
