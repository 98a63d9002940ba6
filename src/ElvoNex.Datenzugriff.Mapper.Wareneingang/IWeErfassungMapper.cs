using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Wareneingang;

namespace ElvoNex.Datenzugriff.Mapper.Wareneingang
{
    /// <summary>
    /// keyFili selects the branch for stock and dispo; it is not a filter criterion.
    /// </summary>
    public interface IWeErfassungMapper : IDatenMapper<WeErfassung>
    {
        /// <summary>Je Groesse der Ausfuehrung (Filter auf agru/aaus) eine Zeile mit den Artikeldaten und Bestand/Dispo der Filiale.</summary>
        ObservableCollection<WeErfassung> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien, int keyFili);
    }
}
