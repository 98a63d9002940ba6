/*
 * Invoice position service on the generic base; its two update calls go directly to the IvopMapper
 * set in the constructor, without the base's error handling.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Rechnungspositionen (ivop).</summary>
    public class IvopImplementation : ImplementationenBasis<Ivop, IIvopMapper>, IIvopService
    {
        public IvopImplementation() : base(new IvopMapper())
        {
        }

        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter)
        {
            return Mapper.AktualisiereStatus(serverParameter);
        }

        public FehlerObjekt AktualisiereArtikeldaten(ServerParameter serverParameter)
        {
            return Mapper.AktualisiereArtikeldaten(serverParameter);
        }
    }
}
