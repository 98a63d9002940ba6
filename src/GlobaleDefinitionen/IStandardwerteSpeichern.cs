/*
 * Saves a whole list of Standardwert entries in one call and reports problems through
 * FehlerObjekt.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public interface IStandardwerteSpeichern<T>
    {
        FehlerObjekt SpeichereStandardwerte(ServerParameter parameter, List<Standardwert> standardwerte);
    }
}
