/*
 * Data service for Gebe with a generic DatenMapper; every operation comes from
 * ImplementationenBasis.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class GebeImplementation : ImplementationenBasis<Gebe, DatenMapper<Gebe>>, IGebeService
    {
        public GebeImplementation() : base(new DatenMapper<Gebe>())
        {
        }
    }
}
