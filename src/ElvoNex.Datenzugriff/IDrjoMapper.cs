/*
 * Adds HoleJobnummer, which takes a neuerJob flag, to the Drjo mapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IDrjoMapper : IDatenMapper<Drjo>
    {
        int HoleJobnummer(ServerParameter serverParameter, bool neuerJob);
    }
}
