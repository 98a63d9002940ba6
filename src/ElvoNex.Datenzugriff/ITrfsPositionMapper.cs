/*
 * Extends IDatenMapper<TrfsPosition> with transfer-position queries by document numbers, by a
 * TrfsAuswahlFilterParameter or by existing positions. It also has a method that writes the data
 * for a filter to a named file. Errors are exposed through a read-only FehlerObjekt.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ITrfsPositionMapper : IDatenMapper<TrfsPosition>
    {
        FehlerObjekt AktuelleFehlermeldungen { get; }
        ObservableCollection<TrfsPosition> HoleAlleTransferPositionenFuer(ServerParameter serverParameter, List<string> belegnummern);
        ObservableCollection<TrfsPosition> HoleAlleTransferPositionenFuer(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter);
        ObservableCollection<TrfsPosition> HoleTransferPositionenFuer(ServerParameter serverParameter, IList<TrfsPosition> positionen);
        void ErmittleUndSchreibeDaten(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter, string dateiname);
    }
}
