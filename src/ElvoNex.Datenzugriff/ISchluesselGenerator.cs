/*
 * Key source that is initialised with an IDbZugriff and then asked for an int key per
 * ServerParameter.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ISchluesselGenerator
    {
        void InitialisiereSchluesselGenerator(IDbZugriff dbZugriff);
        int HoleSchluesselFuer(ServerParameter serverParameter);
    }
}
