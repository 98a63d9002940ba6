/*
 * Books one IBuchungMengenKorrekturFuerLagerRetoure and returns a non-generic Ergebnis.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IRetourenUebersichtBuchungService
    {
        Ergebnis Buche(ServerParameter serverParameter, IBuchungMengenKorrekturFuerLagerRetoure buchung);
    }
}
