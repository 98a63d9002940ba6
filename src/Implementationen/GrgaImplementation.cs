/*
 * Data service for Grga with a generic DatenMapper; every operation comes from
 * ImplementationenBasis.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class GrgaImplementation : ImplementationenBasis<Grga, DatenMapper<Grga>>, IGrgaService
    {
        public GrgaImplementation() : base(new DatenMapper<Grga>())
        {
        }
    }
}
