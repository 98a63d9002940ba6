/*
 * Contract for writing the shop-window CSV export: prepare a target file, add rows one by one,
 * then finish.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public interface ISchaufensterArtikelExportSchreiber
    {
        void BereiteCsvExportVor(string datei);
        void SchreibeCsvZeile(SchaufensterArtikelExport artikel);
        void PackeUndVerschiebeCsvExport();
    }
}
