/*
 * Lookup given a database access via InitialisiereImplementation that returns an Ages for a fedas
 * string.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IFedasGeschlechtErmittler
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        Ages ErmittleFuer(ServerParameter serverParameter, string fedas);
    }
}
