/*
 * Declares a lookup for keyAgru that works on a passed RabattKalkulationPosition list and reports
 * through FehlerObjekt, so callers see results through that list.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IRabattschluesselErmittler
    {
        void InitialisiereRabattschluesselErmittler(IDbZugriff dbZugriff);

        FehlerObjekt ErmittleRabattschluesselFuer(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabattListe);
    }
}
