/*
 * Extends IImplementation for SchaufensterArtikelExport and offers the same filter-and-shop read
 * as the mapper, but writing is one method whose ekNettoExportieren flag replaces the mapper's two
 * named variants.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelExportService: IImplementation<SchaufensterArtikelExport>
    {
        FehlerObjekt ErmittelUndSchreibeDaten(ServerParameter serverParameter, IList<Filterkriterium> filter, Int32 keyShop, String datei, Boolean ekNettoExportieren);
        ObservableCollection<SchaufensterArtikelExport> HoleMitFilterUndKeyShop(ServerParameter serverParameter, IList<Filterkriterium> filter, Int32 keyShop);
    }
}
