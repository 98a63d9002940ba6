/*
 * Declares looking up EigenschaftsInformation for a fedas string, given server parameters.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IWarengruppeFuerFedasSetzer
    {
        EigenschaftsInformation ErmittleWarengruppenInformationFuer(ServerParameter parameter, string fedas);
    }
}
