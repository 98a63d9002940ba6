/*
 * Adds to the abes mapper one lookup that returns a single Abes for an article key.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAbesMapper : IDatenMapper<Abes>
    {
        Abes ErmittleBestandssummenFuer(ServerParameter serverParameter, int keyAgru);
    }
}
