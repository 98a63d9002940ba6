/*
 * WCF read contract for Arau: either all records or the records that match filter criteria.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IArauService
    {
        /// <summary>
        /// It has no [OperationContract], so WCF clients cannot call it; only in-process code can
        /// hand over the IDbZugriff.
        /// </summary>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        ObservableCollection<Arau> HoleAlle(ServerParameter parameter);

        [OperationContract]
        ObservableCollection<Arau> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
