using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Rechnungskoepfe (ivok).</summary>
    public class IvokImplementation : ImplementationenBasis<Ivok, IIvokMapper>, IIvokService
    {
        public IvokImplementation() : base(new IvokMapper())
        {
        }

        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter)
        {
            return Mapper.AktualisiereStatus(serverParameter);
        }
    }
}
