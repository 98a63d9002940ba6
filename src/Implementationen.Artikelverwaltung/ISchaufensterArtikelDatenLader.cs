/*
 * Declares one method returning an ObservableCollection of SchaufensterArtikelExport for server
 * parameters and an integer schaufensterFilter.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;
using System.Collections.ObjectModel;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelDatenLader
    {
        ObservableCollection<SchaufensterArtikelExport> HoleDaten(ServerParameter serverParameter, Int32 schaufensterFilter);
    }
}
