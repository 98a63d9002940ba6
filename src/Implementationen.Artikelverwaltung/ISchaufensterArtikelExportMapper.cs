/*
 * Extends IDatenMapper for SchaufensterArtikelExport, so implementers supply those mapper members
 * as well as a filter-and-shop read and two ways of writing to a file.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelExportMapper: IDatenMapper<SchaufensterArtikelExport>
    {
        /// <summary>
        /// The two write methods share one signature; only the name tells which variant, with or
        /// without EkNetto, is meant.
        /// </summary>
        FehlerObjekt ErmittelUndSchreibeDatenOhneEkNetto(ServerParameter serverParameter, IList<Filterkriterium> filter, Int32 keyShop, String datei);

        FehlerObjekt ErmittelUndSchreibeDatenMitEkNetto(ServerParameter serverParameter, IList<Filterkriterium> filter, Int32 keyShop, String datei);

        ObservableCollection<SchaufensterArtikelExport> HoleMitFilterUndKeyShop(ServerParameter serverParameter, IList<Filterkriterium> filter, Int32 keyShop);
    }
}
