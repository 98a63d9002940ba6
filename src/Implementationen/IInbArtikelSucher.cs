/*
 * Finds articles for a search text and returns an ArtikelSuche.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbArtikelSucher
    {
        ArtikelSuche ErmittleArtikel(ServerParameter serverParameter, string suchText);
    }
}
