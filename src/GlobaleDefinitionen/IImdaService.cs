/*
 * WCF contract over Imda rows for post-processing: a filtered list, a status update per import
 * record, and a count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IImdaService : IImplementation<Imda>
    {
        [OperationContract]
        ObservableCollection<Imda> HoleAlleFuerNachbearbeitung(ServerParameter serverParameter, IList<Filterkriterium> filter);

        /// <summary>
        /// A record is addressed by importTyp, importNummer and satzNummer together.
        /// </summary>
        [OperationContract]
        FehlerObjekt SetzeStatusFuer(ServerParameter serverParameter, byte status, byte importTyp, int importNummer, int satzNummer);

        [OperationContract]
        int HoleAnzahl(ServerParameter serverParameter);
    }
}
