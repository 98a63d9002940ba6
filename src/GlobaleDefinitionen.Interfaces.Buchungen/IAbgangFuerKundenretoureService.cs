/*
 * Contract that books a list of customer-return outflows and answers with a FehlerObjekt.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    public interface IAbgangFuerKundenretoureService
    {
        FehlerObjekt Buche(IList<BuchungAbgangFuerKundenretoure> buchungen);
    }
}
