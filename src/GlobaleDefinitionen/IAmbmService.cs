using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Die Mindestbestellmengen (ambm). Die Implementation traegt [OperationBehavior], darum erbt der Vertrag nicht
    /// von IImplementation&lt;Ambm&gt; und nennt die allgemeinen Operationen, die Aufrufer brauchen, selbst.
    /// </summary>
    [ServiceContract]
    public interface IAmbmService
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        ObservableCollection<Ambm> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        FehlerObjekt Speichere(ServerParameter parameter, Ambm element);

        FehlerObjekt Loesche(ServerParameter parameter, Ambm element);

        [OperationContract]
        Ambm HoleMindestbestellmengeFuerArtikel(ServerParameter parameter, int keyAgru, byte keyAaus, int keyLief);
    }
}
