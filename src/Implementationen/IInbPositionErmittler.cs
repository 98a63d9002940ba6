/*
 * Returns all InbPosition entries matching a Filterkriterium list, as an ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbPositionErmittler
    {
        ObservableCollection<InbPosition> HoleAlleFuer(ServerParameter serverParameter,
            IList<Filterkriterium> filter);
    }
}
