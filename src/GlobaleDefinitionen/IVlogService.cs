/*
 * Declares the WCF contract for vlog, built on the generic vlog operations. It has one entry point
 * for dispo order positions and one for goods-receipt position keys, each taking a distribution
 * number.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Protokolliert Verteilungsaenderungen (vlog).</summary>
    [ServiceContract]
    public interface IVlogService : IImplementation<Vlog>
    {
        [OperationContract]
        FehlerObjekt ProtokolliereFuerDispo(ServerParameter serverParameter, IList<BpagParameter> bestellpositionsListe, int verteilung);

        [OperationContract]
        FehlerObjekt ProtokolliereFuerWareneingang(ServerParameter serverParameter, IList<int> wareneingangspositionsListe, int verteilung);
    }
}
