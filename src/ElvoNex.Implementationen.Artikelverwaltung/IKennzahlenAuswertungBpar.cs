/*
 * Declares fetching a KennzahlenWerteBpar result for an Artikeldaten object, given server
 * parameters.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenAuswertungBpar
    {
        KennzahlenWerteBpar ErmittleDaten(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
