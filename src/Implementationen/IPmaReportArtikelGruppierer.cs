/*
 * Declares one void method grouping a PmaArtikellisteReport; nothing is returned.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IPmaReportArtikelGruppierer
    {
        void Gruppiere(PmaArtikellisteReport report);
    }
}
