/*
 * Extends IDatenMapper<PreisPosition> with two price lookups: one for a keyAgru and keyAaus pair,
 * the other for several keyAgru values from a given date on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPreisPositionMapper : IDatenMapper<PreisPosition>
    {
        ObservableCollection<PreisPosition> HoleArtikelpreiseFuer(ServerParameter parameter, int keyAgru, byte keyAaus);
        List<PreisPosition> HoleArtikelpreiseFuer(ServerParameter parameter, List<int> keyAgrus, DateTime abDatum);
    }
}
