/*
 * Ep caller contract with Trenne for a label ID through an Epap, returning a FehlerObjekt.
 */
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    public interface IEpAufheber : IEpAufruferBasis
    {
        FehlerObjekt Trenne(ServerParameter serverParameter, string etikettenId, Epap epap);
    }
}
