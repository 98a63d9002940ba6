/*
 * WCF contract supplying report data for an AktionArtikellisteParameter, plus company name and
 * editor strings.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten des Reports Aktions-Auszeichnungsliste einer Preismodul-Aktion.</summary>
    [ServiceContract]
    public interface IPmaReportService
    {
        [OperationContract]
        PmaArtikellisteReport HoleReportFuer(ServerParameter parameter, AktionArtikellisteParameter reportParameter);

        /// <summary>
        /// Both string lookups need only the ServerParameter.
        /// </summary>
        [OperationContract]
        string HoleFirmenNamen(ServerParameter serverParameter);

        [OperationContract]
        string HoleEditor(ServerParameter serverParameter);
    }
}
