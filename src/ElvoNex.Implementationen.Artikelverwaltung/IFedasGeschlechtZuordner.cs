/*
 * Takes a database access via InitialisiereImplementation; OrdneZu then works on an Artikeldaten
 * object and returns nothing.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IFedasGeschlechtZuordner
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        void OrdneZu(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
