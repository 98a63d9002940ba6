using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FergImplementation : ImplementationenBasis<Ferg, DatenMapper<Ferg>>, IFergService
    {
        public FergImplementation() : base(new DatenMapper<Ferg>())
        {
        }
    }
}
