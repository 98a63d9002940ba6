/*
 * Extends the generic Akek mapper with a lookup of Akek rows for a list of keyAkez values.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAkekMapper : IDatenMapper<Akek>
    {
        List<Akek> HoleFuerZuordnungen(ServerParameter serverParameter, IList<int> keyAkezListe);
    }
}
