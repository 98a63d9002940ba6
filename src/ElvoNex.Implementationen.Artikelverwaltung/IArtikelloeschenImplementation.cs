/*
 * Declares deleting by keyAgru, with the outcome returned as a FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelloeschenImplementation
    {
        FehlerObjekt Loesche(ServerParameter parameter, int keyAgru);
    }
}
