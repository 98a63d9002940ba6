using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Bestaende je Filiale, Artikel, Ausfuehrung und Groesse (Tabelle abes).</summary>
    [ServiceContract]
    public interface IAbesService : IImplementation<Abes>
    {
        [OperationContract]
        new ObservableCollection<Abes> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt SpeichereListe(ServerParameter parameter, IList<Abes> liste);

        /// <summary>Die Summen der Mengen eines Artikels ueber alle Filialen, Ausfuehrungen und Groessen.</summary>
        [OperationContract]
        Abes ErmittleBestandssummenFuer(ServerParameter parameter, int keyAgru);

        ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex ErmittleMinMaxIndex(ServerParameter parameter, int keyAgru, byte keyAaus);
    }
}
