using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Koepfe der Preismodul-Aktionen (pmak).</summary>
    [ServiceContract]
    public interface IPmakService : IImplementation<Pmak>
    {
        [OperationContract]
        ObservableCollection<Pmak> HoleAlleKopfdaten(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Pmak> HoleAlleNichtAbgelaufendenKopfdaten(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Pmak> HoleAlleAbgelaufendenKopfdaten(ServerParameter serverParameter);

        /// <summary>Der Parametername pmakId ist so, wie PmaReportImplementation ihn benannt uebergibt.</summary>
        [OperationContract]
        ObservableCollection<Pmak> HoleKopfFuer(ServerParameter serverParameter, int pmakId);

        /// <summary>Ein neuer Kopf bekommt Schluessel und laufende Nummer; EingefuegterSchluessel ist "Schluessel,Nummer".</summary>
        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Pmak element);
    }
}
