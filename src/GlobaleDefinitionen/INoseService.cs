/*
 * WCF contract for Nose records: filtered reads, saving, and deleting by filter criteria instead
 * of by element.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die NOS-Einstellungen der Lieferanten (nose).</summary>
    [ServiceContract]
    public interface INoseService : IImplementation<Nose>
    {
        /// <summary>
        /// The members are redeclared with new so each carries [OperationContract].
        /// </summary>
        [OperationContract]
        new ObservableCollection<Nose> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Nose element);

        [OperationContract]
        new FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
