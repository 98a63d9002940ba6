/*
 * Writes reductions for an InbPosition into Kare and returns a FehlerObjekt, after
 * InitialisiereImplementation supplies an IDbZugriff.
 */
using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IKareSchreiber
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        FehlerObjekt SchreibeReduzierungen(ServerParameter serverParameter, InbPosition inbPosition);
    }
}
