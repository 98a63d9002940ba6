/*
 * Its single in-process method takes only the bookings, with no ServerParameter.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public interface IAuswahlRuecknahmeService
    {
        FehlerObjekt Buche(List<BuchungAuswahlRuecknahme> buchungen);
    }
}
