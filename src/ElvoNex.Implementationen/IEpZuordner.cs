/*
 * Ep caller contract with Verbinde, linking a label ID to an EAN through an Epap.
 */
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    public interface IEpZuordner : IEpAufruferBasis
    {
        FehlerObjekt Verbinde(ServerParameter serverParameter, string etikettenId, string ean, Epap epap);
    }
}
