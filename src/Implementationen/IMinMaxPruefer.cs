/*
 * Declares two checks returning a nullable byte for an Artikel and a MinMaxIndex, plus a boolean
 * test on the element alone.
 */
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace Implementationen
{
    public interface IMinMaxPruefer
    {
        byte? PruefeMaxIndex(ServerParameter parameter, Artikel element, MinMaxIndex minmaxindex);
        byte? PruefeMinIndex(ServerParameter parameter, Artikel element, MinMaxIndex minmaxindex);
        bool MussDerMinMaxIndexNichtGeprueftWerden(Artikel element);
    }
}
