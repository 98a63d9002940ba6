/*
 * WCF contract that reads NosEigenschaft entries by filter criteria and saves lists of them,
 * either completely or only their NOS active state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>NOS-Eigenschaft (attr) und NOS-Kennzeichen (aaus) von Ausfuehrungen. Ohne IImplementation: die Klasse hat [OperationBehavior]-Methoden.</summary>
    [ServiceContract]
    public interface INosEigenschaftService
    {
        [OperationContract]
        ObservableCollection<NosEigenschaft> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        FehlerObjekt SpeichereListe(ServerParameter parameter, IList<NosEigenschaft> liste);

        /// <summary>
        /// Takes the same list type as SpeichereListe.
        /// </summary>
        [OperationContract]
        FehlerObjekt SpeichereNosAktiv(ServerParameter parameter, IList<NosEigenschaft> liste);
    }
}
