/*
 * Turns a list of Auswahl entries for a single keyFili into a concrete List of
 * BuchungAuswahlRuecknahme.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAuswahlBuchungsErsteller
    {
        List<BuchungAuswahlRuecknahme> ErzeugeBuchungenFuer(ServerParameter serverParameter, IList<Auswahl> auswahlen, int keyFili);
    }
}
