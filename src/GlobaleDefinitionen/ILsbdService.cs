/*
 * WCF contract for Lsbd records: filtered reads, saving and deleting, each call taking the
 * caller's ServerParameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface ILsbdService : IImplementation<Lsbd>
    {
        /// <summary>
        /// The three members are redeclared with new so that each carries [OperationContract] in
        /// this contract.
        /// </summary>
        [OperationContract]
        new ObservableCollection<Lsbd> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Lsbd element);

        [OperationContract]
        new FehlerObjekt Loesche(ServerParameter parameter, Lsbd element);
    }
}
