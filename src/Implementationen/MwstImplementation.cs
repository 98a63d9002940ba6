using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MwstImplementation : ImplementationenBasis<Mwst, DatenMapper<Mwst>>, IMwstService
    {
        public MwstImplementation() : base(new DatenMapper<Mwst>())
        {
        }
    }
}
