/*
 * Declares one step that determines values for an Artikeldaten object using server parameters.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikeldatenZusatzinfoErweiterer
    {
        void ErmittleWerte(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
