/*
 * Adds reads of Lsbp positions: by delivery note number, and for transfer positions from either
 * the sending side or the receiving side.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ILsbpMapper : IDatenMapper<Lsbp>
    {
        /// <summary>
        /// Returns a plain IList, while the two transfer reads return observable collections.
        /// </summary>
        IList<Lsbp> HolePositionenFuer(ServerParameter parameter, string lieferschein);
        ObservableCollection<Lsbp> HoleVersandPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen);
        ObservableCollection<Lsbp> HoleEmpfangPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen);
    }
}
