/*
 * Contract for updating the prices of AnbPosition entries: Initialisiere supplies database access
 * first, then AktualisierePreiseFuer reports errors.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAusfuehrerPreisAenderung
    {
        void Initialisiere(IDbZugriff dbZugriff);

        FehlerObjekt AktualisierePreiseFuer(ServerParameter parameter, IList<AnbPosition> positionen);
    }
}
