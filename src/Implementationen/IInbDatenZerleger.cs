/*
 * Zerlege splits an Imda and reports a FehlerObjekt; the result is read from InbPosition.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IInbDatenZerleger
    {
        FehlerObjekt Zerlege(Imda imda);
        InbPosition InbPosition { get; }
    }
}
