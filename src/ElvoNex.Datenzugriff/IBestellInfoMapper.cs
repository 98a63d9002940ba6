/*
 * Adds a read of BestellInfo records for open orders, chosen by a list of order numbers.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellInfoMapper : IDatenMapper<BestellInfo>
    {
        IList<BestellInfo> HoleInfosFuerOffenenBestellungen(ServerParameter serverParameter, List<int> bestellnummern);
    }
}
