/*
 * WCF read and write of supplier purchase conditions selected by KonditionFilterParameter; saving
 * also returns an ErweiterteRabattParameter rather than a FehlerObjekt.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface ILieferantenEkKonditionsService
    {
        [OperationContract]
        ErweiterteRabattParameter HoleKonditionenFuer(ServerParameter parameter, KonditionFilterParameter filterParameter);

        [OperationContract]
        ErweiterteRabattParameter SpeichereKonditionen(ServerParameter parameter, KonditionFilterParameter filterParameter, ErweiterteZusatzrabatte zusatzrabatte);
    }
}
