/*
 * Like ISchluesselGenerator, except that HoleSchluesselFuer also names the table the key is for.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ISchluesselGeneratorBasis
    {
        void Initialisiere(IDbZugriff dbZugriff);

        int HoleSchluesselFuer(ServerParameter serverParameter, string tabelle);
    }
}
