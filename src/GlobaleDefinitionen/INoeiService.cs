/*
 * WCF contract for Noei records: filtered reads, saving, and deleting by filter criteria instead
 * of by element.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die NOS-Eigenschaften (noei).</summary>
    [ServiceContract]
    public interface INoeiService : IImplementation<Noei>
    {
        [OperationContract]
        new ObservableCollection<Noei> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Noei element);

        /// <summary>
        /// Deletion is addressed by filter criteria, not by a single element, and is redeclared
        /// with new.
        /// </summary>
        [OperationContract]
        new FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
