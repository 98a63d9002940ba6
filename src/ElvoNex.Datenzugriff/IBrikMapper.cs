/*
 * Adds a read of the Brik record of the last imported file.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBrikMapper : IDatenMapper<Brik>
    {
        Brik HoleLetzteImportierteDatei(ServerParameter serverParameter);
    }
}
