/*
 * Declares updating master data for a list of Brie records, returning an ObservableCollection of
 * Brie wrapped in Ergebnis.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IBrieStammdatenAktualisierer
    {
        Ergebnis<ObservableCollection<Brie>> AktualisiereStammdaten(ServerParameter serverParameter, IList<Brie> brieListe);
    }
}
