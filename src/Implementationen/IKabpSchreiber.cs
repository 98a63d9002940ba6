/*
 * Writes a Kabp position only if it is not already present, after an IDbZugriff is supplied.
 */
using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IKabpSchreiber
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        FehlerObjekt SchreibeWennNichtVorhanden(ServerParameter serverParameter, Kabp position);
    }
}
