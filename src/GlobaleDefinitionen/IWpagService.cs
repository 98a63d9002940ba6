using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Wareneingangspositionen (wpag): zugeordnete Mengen, Verteilschluessel und Zuordnungen.</summary>
    [ServiceContract]
    public interface IWpagService
    {
        /// <summary>Die Positionen des Filters, je mit wpag_menge = der schon Rechnungen zugeordneten Menge (wezi).</summary>
        [OperationContract]
        ObservableCollection<Wpag> HoleZugeordneteMengeFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        FehlerObjekt AktualisiereVerteilschluessel(ServerParameter serverParameter, IEnumerable<int> keyWpags, int keyVert);

        [OperationContract]
        FehlerObjekt AktualisiereZuordnungen(ServerParameter serverParameter, int keyWkop, int keyWpar, IEnumerable<int> keyWpags, int keyAkez);
    }
}
