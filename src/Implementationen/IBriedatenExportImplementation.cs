/*
 * Exports faulty records of one keyBrik and returns a string wrapped in an Ergebnis.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBriedatenExportImplementation
    {
        Ergebnis<string> ExportiereFehlerhafteDatensaetze(ServerParameter serverParameter, int keyBrik);
    }
}
