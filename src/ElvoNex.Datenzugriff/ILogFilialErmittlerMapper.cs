/*
 * Adds a HoleFilialen read of LogFiliale rows, beside the inherited HoleAlle.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ILogFilialErmittlerMapper : IDatenMapper<LogFiliale>
    {
        IList<LogFiliale> HoleFilialen(ServerParameter serverParameter);
    }
}
