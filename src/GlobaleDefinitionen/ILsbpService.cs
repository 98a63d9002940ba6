using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Positionen der Transferlieferscheine (lsbp).</summary>
    [ServiceContract]
    public interface ILsbpService : IImplementation<Lsbp>
    {
        [OperationContract]
        new ObservableCollection<Lsbp> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Lsbp element);

        [OperationContract]
        new FehlerObjekt Loesche(ServerParameter parameter, Lsbp element);

        /// <summary>Die Positionen des Artikel- oder Paketlieferscheins.</summary>
        [OperationContract]
        IList<Lsbp> HolePositionenFuer(ServerParameter parameter, string lieferschein);

        /// <summary>Die Positionen der Transferpositionen, die noch offene Menge haben.</summary>
        [OperationContract]
        ObservableCollection<Lsbp> HoleVersandPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen);

        /// <summary>Die Positionen der Transferpositionen, von denen etwas empfangen ist.</summary>
        [OperationContract]
        ObservableCollection<Lsbp> HoleEmpfangPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen);
    }
}
