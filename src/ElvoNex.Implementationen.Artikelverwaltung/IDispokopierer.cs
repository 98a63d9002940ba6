/*
 * Declares copying for a keyAgru, article and DispoInfo, reported as a FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IDispokopierer
    {
        FehlerObjekt KopiereFuer(ServerParameter parameter, int keyAgru, Artikeldaten artikel, DispoInfo dispoInfo);

    }
}
