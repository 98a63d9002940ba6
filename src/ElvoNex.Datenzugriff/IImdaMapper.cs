/*
 * Extends the Imda mapper with a filtered read for post-processing and a count. It also adds a
 * status write for one record, chosen by import type, import number and record number.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IImdaMapper : IDatenMapper<Imda>
    {
        ObservableCollection<Imda> HoleAlleFuerNachbearbeitung(ServerParameter serverParameter, IList<Filterkriterium> filter);
        FehlerObjekt SetzeStatusFuer(ServerParameter serverParameter, byte status, byte importTyp, int importNummer, int satzNummer);
        int HoleAnzahl(ServerParameter serverParameter);
    }
}
