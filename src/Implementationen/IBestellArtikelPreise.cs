/*
 * Two in-place operations on a BestellArtikel: finding price jumps and building sums.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBestellArtikelPreise
    {
        void ErmittlePreisspruenge(BestellArtikel artikel);
        void BildeSummen(BestellArtikel artikel);
    }
}
