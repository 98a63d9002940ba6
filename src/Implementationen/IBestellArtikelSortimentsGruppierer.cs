/*
 * Sorts a BestellSortimente list by PosRef and assigns group numbers, returning a BestellArtikel.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBestellArtikelSortimentsGruppierer
    {
        BestellArtikel SortiereListeNachPosRefUndErmittleGruppenNr(List<BestellSortimente> liste,
            BestellArtikel artikel, BestellParameter parameter);
    }
}
