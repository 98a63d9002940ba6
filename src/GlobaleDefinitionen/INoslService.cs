/*
 * WCF contract for Nosl records: filtered reads, saving, and deleting by filter criteria instead
 * of by element.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die NOS-Lieferanten der Artikel (nosl).</summary>
    [ServiceContract]
    public interface INoslService : IImplementation<Nosl>
    {
        /// <summary>
        /// The members are redeclared with new so each carries [OperationContract].
        /// </summary>
        [OperationContract]
        new ObservableCollection<Nosl> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Nosl element);

        [OperationContract]
        new FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
