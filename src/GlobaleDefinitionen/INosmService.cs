/*
 * WCF contract for Nosm records: filtered reads, saving, and deleting by filter criteria instead
 * of by element.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Lieferanten der NOS-Nachbestellung (nosm).</summary>
    [ServiceContract]
    public interface INosmService : IImplementation<Nosm>
    {
        /// <summary>
        /// The members are redeclared with new so each carries [OperationContract].
        /// </summary>
        [OperationContract]
        new ObservableCollection<Nosm> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Nosm element);

        [OperationContract]
        new FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
