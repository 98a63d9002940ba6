/*
 * Declares fetching the Epap list for a keyFili, with a Fehler property for errors.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    public interface IEpapErmittler
    {
        FehlerObjekt Fehler { get; }

        IList<Epap> HoleFuer(ServerParameter parameter, int keyFili);
    }
}
