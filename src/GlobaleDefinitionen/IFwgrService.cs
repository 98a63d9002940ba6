/*
 * Fwgr lookups: list all, map a fedas key to a Warengruppe, and check whether a fedas key is
 * valid.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IFwgrService
    {
        /// <summary>
        /// Has no [OperationContract], so only in-process callers can set the database access.
        /// </summary>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        ObservableCollection<Fwgr> HoleAlle(ServerParameter parameter);

        [OperationContract]
        string ErmittleWarengruppeFuer(ServerParameter parameter, string fedas);

        [OperationContract]
        bool FedasSchluesselIstGueltig(string fedas);
    }
}
