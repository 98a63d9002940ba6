/*
 * Extends IDatenMapper<Vlog> with two logging calls tied to a keyVert: one for BpagParameter order
 * positions, one for goods-receipt position keys.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IVlogMapper : IDatenMapper<Vlog>
    {
        FehlerObjekt ProtokolliereFuerDispo(ServerParameter serverParameter, IList<BpagParameter> bestellpositionsListe, int keyVert);
        FehlerObjekt ProtokolliereFuerWareneingang(ServerParameter serverParameter, IList<int> wareneingangspositionsListe, int keyVert);
    }
}
