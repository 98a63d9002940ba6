/*
 * SetzeArtikel looks up an EAN and returns a bool; the found KeyAgru, KeyAaus and PosRef are read
 * afterwards.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IEanSuche
    {
        int KeyAgru { get; }
        byte KeyAaus { get; }
        byte PosRef { get; }
        bool SetzeArtikel(ServerParameter parameter, string ean);
    }
}
