/*
 * Finds Kabt receipts over WCF by filter values or by receipt numbers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IKabtService
    {
        /// <summary>
        /// Both overloads share one C# name, so each needs its own Name, because WCF operation
        /// names must be unique.
        /// </summary>
        [OperationContract(Name = "HoleBonnsFuerFilterwerte")]
        ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, KassenbonUebersichtFilterParameter filterwerte);

        [OperationContract(Name = "HoleBonnsFuerBonnummern")]
        ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, IList<string> bonnrliste);
    }
}
