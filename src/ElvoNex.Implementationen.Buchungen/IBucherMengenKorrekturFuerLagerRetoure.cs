/*
 * Contract for booking a quantity correction for a stock return, returning an Ergebnis.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    public interface IBucherMengenKorrekturFuerLagerRetoure
    {
        Ergebnis Buche(ServerParameter serverParameter, IBuchungMengenKorrekturFuerLagerRetoure buchung);
    }
}
