/*
 * In-process: takes an IDbZugriff and returns an image path string for a ServerParameter.
 */
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    public interface IBildpfadOrganisator
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        string ErmittleBildpfad(ServerParameter serverParameter);
    }
}
