/*
 * In-process only: returns BestellInfo records for a list of order numbers.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public interface IBestellInfoService
    {
        IList<BestellInfo> HoleInfosFuerOffenenBestellungen(ServerParameter serverParameter, List<int> bestellnummern);
    }
}
