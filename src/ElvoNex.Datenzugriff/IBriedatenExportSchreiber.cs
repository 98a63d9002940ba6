/*
 * Declares CSV export writing for Brie records: file preparation, header, single rows and
 * remaining lines.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBriedatenExportSchreiber
    {
        void SchreibeDateikopf();

        void BereiteCsvExportVor(string datei);

        void SchreibeVorhandeneRestzeilen();

        void SchreibeCsvZeile(Brie export);
    }
}
