/*
 * Read-only WCF queries over Imexpr: counts returned as a collection, and the oldest date as a
 * nullable DateTime.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using GlobaleDefinitionen.Abbildungen.Auswertung;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IImexprService
    {
        [OperationContract]
        ObservableCollection<Imexpr> HoleAnzahl(ServerParameter serverparameter);

        [OperationContract]
        DateTime? HoleAeltesteDatum(ServerParameter serverparameter);
    }
}
