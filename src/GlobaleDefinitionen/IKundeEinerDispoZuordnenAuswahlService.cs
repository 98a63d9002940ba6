/*
 * Returns KundeEinerDispoZuordnenAuswahl entries over WCF for a list of Diku keys.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IKundeEinerDispoZuordnenAuswahlService
    {
        /// <summary>
        /// Has no [OperationContract]: it is set in-process and cannot be reached by service
        /// clients.
        /// </summary>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        IList<KundeEinerDispoZuordnenAuswahl> HoleAuswahlenFuer(ServerParameter serverParameter, IList<int> keyDikuListe);
    }
}
