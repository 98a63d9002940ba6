/*
 * Declares two fetches with identical signatures, one for new and one for existing articles;
 * callers choose by method name.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IPmaArtikelHoler
    {
        PreismodulArtikelErgebnis HoleNeueArtikel(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter);
        PreismodulArtikelErgebnis HoleVorhandenenArtikel(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter);
    }
}
