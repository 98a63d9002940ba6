/*
 * Derives an export file name string from a ServerParameter alone.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBriedatenExportDateinamenErsteller
    {
        string Erstelle(ServerParameter parameter);
    }
}
