/*
 * WCF contract with four operations, each answering with a FehlerObjekt. One books explicit print
 * bookings and one creates a single label print job. The other two take a ServerParameter plus
 * keyAgru and keyAaus and cover all dispos or all stock entries for that pair.
 */
using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Etikettendruck zu Buchungen: schreibt Druckjobs, die der Druckclient liest.</summary>
    [ServiceContract]
    public interface IBuchungDruckService
    {
        [OperationContract]
        FehlerObjekt Buche(IList<BuchungDruck> buchungen);

        [OperationContract]
        FehlerObjekt BucheFuerAlleDispos(ServerParameter parameter, int keyAgru, byte keyAaus);

        [OperationContract]
        FehlerObjekt BucheFuerAlleBestaende(ServerParameter parameter, int keyAgru, byte keyAaus);

        [OperationContract]
        FehlerObjekt ErstelleNeuenEtikettenDruckjob(BuchungDruck buchung);
    }
}
