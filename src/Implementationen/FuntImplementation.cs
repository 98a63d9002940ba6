/*
 * Data service for Funt with a generic DatenMapper; every operation comes from
 * ImplementationenBasis.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FuntImplementation : ImplementationenBasis<Funt, DatenMapper<Funt>>, IFuntService
    {
        public FuntImplementation() : base(new DatenMapper<Funt>())
        {
        }
    }
}
