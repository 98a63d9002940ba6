using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die EANs der Groessen (aean): Suche nach einer EAN (ohne fuehrende Nullen) und ob eine Ausfuehrung Barcodes hat.</summary>
    public class AeanImplementation : ImplementationenBasis<Aean, IAeanMapper>, IAeanService
    {
        public AeanImplementation() : base(new AeanMapper())
        {
        }

        public AeanImplementation(IAeanMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public IList<Aean> HoleAlleFuer(ServerParameter serverParameter, string ean)
        {
            return Mapper.HoleAlleFuer(serverParameter, ean);
        }

        public bool GibtEsBarcodesFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return Mapper.GibtEsBarcodesFuer(serverParameter, keyAgru, keyAaus);
        }
    }
}
