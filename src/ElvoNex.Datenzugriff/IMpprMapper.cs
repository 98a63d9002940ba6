/*
 * Extends IDatenMapper<Mppr> with a price lookup for one keyAgru and keyAaus pair and a price
 * update for one Mpak.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMpprMapper : IDatenMapper<Mppr>
    {
        IList<Mppr> HoleGueltigePreiseFuerAlleMarktplaetze(ServerParameter serverParameter, int keyAgru, byte keyAaus);
        FehlerObjekt AktualisiereMarktplatzPreise(ServerParameter serverParameter, Mpak aktion);
    }
}
