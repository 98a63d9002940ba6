/*
 * WCF contract for pmvk rows: read all, read by filter, save and delete single elements.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Tabelle pmvk.</summary>
    [ServiceContract]
    public interface IPmvkService : IImplementation<Pmvk>
    {
        /// <summary>
        /// All four members are redeclared with new so each carries [OperationContract], including
        /// the unfiltered HoleAlle.
        /// </summary>
        [OperationContract]
        new ObservableCollection<Pmvk> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<Pmvk> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Pmvk element);

        [OperationContract]
        new FehlerObjekt Loesche(ServerParameter parameter, Pmvk element);
    }
}
