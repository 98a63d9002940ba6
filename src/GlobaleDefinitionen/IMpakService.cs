using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Koepfe der Marktplatzpreis-Aktionen (mpak).</summary>
    [ServiceContract]
    public interface IMpakService : IImplementation<Mpak>
    {
        [OperationContract]
        ObservableCollection<Mpak> HoleAlleAktionen(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Mpak> HoleAlleNichtAbgelaufendenAktionen(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Mpak> HoleAlleAbgelaufendenAktionen(ServerParameter serverParameter);

        [OperationContract]
        Mpak HoleKopfFuer(ServerParameter serverParameter, int keyMpak);

        /// <summary>Ein neuer Kopf bekommt Schluessel und laufende Nummer (EingefuegterSchluessel "Schluessel,Nummer"); Bis wird 23:59:59.</summary>
        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Mpak element);
    }
}
