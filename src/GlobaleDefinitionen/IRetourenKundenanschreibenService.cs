/*
 * WCF contract with one operation turning a RetourenKundenanschreibenBelegparameter into
 * KundenanschreibenReportdaten for the customer letter.
 */
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten des Kundenanschreibens zu einer Kundenretoure.</summary>
    [ServiceContract]
    public interface IRetourenKundenanschreibenService
    {
        [OperationContract]
        KundenanschreibenReportdaten HoleDatenFuer(ServerParameter serverParameter, RetourenKundenanschreibenBelegparameter parameter);
    }
}
