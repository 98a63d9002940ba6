/*
 * Checks master data for the imported articles of one keyBrik, returning an Ergebnis.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBrieStammdatenPruefer
    {
        Ergebnis PrufeStammdatenFuerErfolgreichImportierteArtikel(ServerParameter serverParameter, int brikKeyBrik);
    }
}
