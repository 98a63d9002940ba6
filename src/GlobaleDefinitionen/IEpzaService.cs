/*
 * WCF contract for Epza that declares read, filtered read, save, delete and delete by filter
 * directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zuordnungen Preisetikett zu Artikelbarcode (epza). Erbt IImplementation nicht: EpzaImplementation hat [OperationBehavior] (Mono).</summary>
    [ServiceContract]
    public interface IEpzaService
    {
        /// <summary>
        /// The signatures mirror IImplementation&lt;Epza&gt;, but because the interface does not
        /// inherit it, a change to IImplementation is not picked up here.
        /// </summary>
        [OperationContract]
        ObservableCollection<Epza> HoleAlle(ServerParameter parameter);

        [OperationContract]
        ObservableCollection<Epza> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        FehlerObjekt Speichere(ServerParameter parameter, Epza element);

        [OperationContract]
        FehlerObjekt Loesche(ServerParameter parameter, Epza element);

        /// <summary>
        /// Deletes by filter criteria rather than by a single element.
        /// </summary>
        [OperationContract]
        FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
