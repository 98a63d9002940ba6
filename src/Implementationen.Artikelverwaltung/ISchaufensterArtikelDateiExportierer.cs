/*
 * Declares one export taking a transfer path, a mansIlnummer, SchaufensterArtikelExport rows, a
 * nullable last run time and a flag for exporting EkNetto.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;
using System.Collections.ObjectModel;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelDateiExportierer
    {
        void Exportiere(ServerParameter serverParameter, String transferPfad, String mansIlnummer, ObservableCollection<SchaufensterArtikelExport> exportdaten, DateTime? letzteAusfuehrung, Boolean ekNettoExportieren);
    }
}
