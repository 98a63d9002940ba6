/*
 * Generates an int key per table name after InitialisiereSchluesselGenerator supplies an
 * IDbZugriff.
 */
using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IExtendedSchluesselGenerator
    {
        void InitialisiereSchluesselGenerator(IDbZugriff dbZugriff);
        int ErstelleSchluessel(ServerParameter serverParameter, string tabelle);
    }
}
