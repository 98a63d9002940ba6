/*
 * Handles customer orders once InitialisiereMapper has set the IDbZugriff. A caller looks up an
 * open order as an int? or creates one as an int, for a branch, a customer and a bonart. It then
 * writes selections, with a remark and posart, as positions under a keyFili and bonnr.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKundenauftragMapper
    {
        void InitialisiereMapper(IDbZugriff dbZugriff);

        int? HoleOffenenKundenauftrag(ServerParameter serverParameter, int keyFili, int keyKund, short bonart);

        int ErzeugeKundenauftrag(ServerParameter serverParameter, int keyFili, int keyKund, short bonart);

        void SchreibePositionen(ServerParameter serverParameter, int keyFili, int bonnr, IList<KundeEinerDispoZuordnenAuswahl> auswahlen, string bemerkung, short posart);
    }
}
