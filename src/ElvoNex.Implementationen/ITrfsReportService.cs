/*
 * WCF service contract with two operations returning a TrfsReport: one from a TrfsReportParameter,
 * one from a list of TrfsPosition for Vedes.
 */
using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    [ServiceContract]
    public interface ITrfsReportService
    {
        [OperationContract]
        TrfsReport HoleReportFuer(ServerParameter parameter, TrfsReportParameter reportParameter);

        [OperationContract]
        TrfsReport HoleReportFuerVedes(ServerParameter parameter, List<TrfsPosition> positionen);
    }
}
