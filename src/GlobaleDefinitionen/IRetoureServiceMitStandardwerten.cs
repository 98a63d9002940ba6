using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Eine neue Kunden- oder Lagerretoure mit den gespeicherten Standardwerten, und diese Standardwerte selbst.
    /// Die Implementation traegt [OperationBehavior], darum erbt der Vertrag nicht von IImplementation.</summary>
    [ServiceContract]
    public interface IRetoureServiceMitStandardwerten
    {
        [OperationContract]
        RetourePosition HoleRetoureMitStandardwerten(ServerParameter parameter);

        [OperationContract]
        RetourePosition HoleLagerRetoureMitStandardwerten(ServerParameter parameter);

        [OperationContract]
        FehlerObjekt SpeichereStandardwerte(List<Standardwert> standardWerte, ServerParameter parameter);

        [OperationContract]
        ObservableCollection<Standardwert> LadeStandardwerte(ServerParameter parameter);

        [OperationContract]
        ObservableCollection<Standardwert> LadeUrsprungswerteDerStandardwerte(ServerParameter parameter);
    }
}
