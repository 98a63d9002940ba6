/*
 * Declares copying of a BuchungDispoMinus and creating one BuchungDispoMinusPosition from a posRef
 * byte, menge, bestellnummer, laufendeNummer and a referenz string.
 */
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IBuchungDispoMinusFabrik
    {
        BuchungDispoMinus ErstelleKopie(BuchungDispoMinus original);

        BuchungDispoMinusPosition ErstelleNeueDispoMinusPosition(byte posRef, int menge, int bestellnummer, int laufendeNummer, string referenz);

    }
}
