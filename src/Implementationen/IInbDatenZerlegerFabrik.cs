/*
 * Erzeuge returns an IInbDatenZerleger per Imda; Reset clears the factory's state.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbDatenZerlegerFabrik
    {
        void Reset();
        IInbDatenZerleger Erzeuge(Imda imda);
    }
}
