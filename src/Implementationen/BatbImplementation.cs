/*
 * Data service for Batb with a generic DatenMapper; every operation comes from
 * ImplementationenBasis.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BatbImplementation : ImplementationenBasis<Batb, DatenMapper<Batb>>, IBatbService
    {
        public BatbImplementation() : base(new DatenMapper<Batb>())
        {
        }
    }
}
