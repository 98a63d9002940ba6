/*
 * WCF contract for Fili: it exposes the full and filtered reads as service operations and adds an
 * existence check by key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Filialen (fili).</summary>
    [ServiceContract]
    public interface IFiliService : IImplementation<Fili>
    {
        /// <summary>
        /// new hides the inherited member so that this one carries [OperationContract]; a single
        /// implementing method satisfies both.
        /// </summary>
        [OperationContract]
        new ObservableCollection<Fili> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<Fili> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        /// <summary>Gibt es die Filiale (nicht geloescht) im Mandanten?</summary>
        [OperationContract]
        bool IstFiliVorhanden(ServerParameter parameter, int keyFili);
    }
}
