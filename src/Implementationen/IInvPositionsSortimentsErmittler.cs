/*
 * Generic over IInvPositionsBasis types; fills in sortiments and returns a collection of the same
 * element type.
 */
using System.Collections.ObjectModel;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInvPositionsSortimentsErmittler<T1> where T1 : IInvPositionsBasis
    {
        ObservableCollection<T1> TrageSortimenteEin(ObservableCollection<T1> liste);
    }
}
