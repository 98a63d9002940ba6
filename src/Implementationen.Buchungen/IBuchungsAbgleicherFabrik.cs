/*
 * Declares a factory choosing an IBuchungsAbgleicherBasis from a DispoEinteilung value.
 */
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IBuchungsAbgleicherFabrik
    {
        IBuchungsAbgleicherBasis ErzeugeAbgleichHelper(DispoEinteilung offeneDisposStatus);
    }
}
