/*
 * Redeclares four IImplementation members with new and [OperationContract] so they can be called
 * over WCF for Epap. The other inherited members carry no WCF attributes and are not part of the
 * service contract.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Access Points der elektronischen Preisetiketten (epap).</summary>
    [ServiceContract]
    public interface IEpapService : IImplementation<Epap>
    {
        [OperationContract]
        new ObservableCollection<Epap> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<Epap> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Epap element);

        [OperationContract]
        new FehlerObjekt Loesche(ServerParameter parameter, Epap element);
    }
}
