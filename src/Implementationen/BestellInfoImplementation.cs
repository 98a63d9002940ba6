/*
 * Order info service: it passes the request for infos on open orders with the given order numbers
 * straight to its mapper, which is a new BestellInfoMapper by default.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BestellInfoImplementation : ImplementationenBasis<BestellInfo, IBestellInfoMapper>, IBestellInfoService
    {
        public BestellInfoImplementation() : this(new BestellInfoMapper())
        {
        }

        public BestellInfoImplementation(IBestellInfoMapper mapper) : base(mapper)
        {
        }

        public IList<BestellInfo> HoleInfosFuerOffenenBestellungen(ServerParameter serverParameter, List<int> bestellnummern)
        {
            return Mapper.HoleInfosFuerOffenenBestellungen(serverParameter, bestellnummern);
        }
    }
}
