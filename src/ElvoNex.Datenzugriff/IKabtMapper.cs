/*
 * Adds two reads of receipts: by the overview filter parameters, or by a list of receipt numbers
 * given as strings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKabtMapper : IDatenMapper<Kabt>
    {
        ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, KassenbonUebersichtFilterParameter filterwerte);
        ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, IList<string> bonnrliste);
    }
}
