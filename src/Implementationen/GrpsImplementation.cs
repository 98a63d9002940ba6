using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class GrpsImplementation : ImplementationenBasis<Grps, IGrpsMapper>, IGrpsService
    {
        public GrpsImplementation() : base(new GrpsMapper()) { }
    }
}
