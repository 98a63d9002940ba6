/*
 * Declares one method that takes and returns an ObservableCollection of SchaufensterArtikelExport;
 * whether the returned collection is the passed one is left to implementers.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System.Collections.ObjectModel;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelKorrigierer
    {
        ObservableCollection<SchaufensterArtikelExport> SetzeUmbenannteEigenschaftenZurueck(ServerParameter serverParameter, ObservableCollection<SchaufensterArtikelExport> schaufensterArtikelListe);
    }
}
