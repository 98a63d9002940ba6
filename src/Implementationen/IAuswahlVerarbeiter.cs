/*
 * Processes Auswahl lists in two ways. ErstelleRechnungenFuer works for one keyFili and yields an
 * ErgebnisListe, while NehmeAuswahlenZurueck reports through a FehlerObjekt.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAuswahlVerarbeiter
    {
        /// <summary>
        /// auswahlenZusammenfassen selects whether the given selections are combined.
        /// </summary>
        ErgebnisListe ErstelleRechnungenFuer(ServerParameter parameter, IList<Auswahl> auswahlen, int keyFili,
            bool auswahlenZusammenfassen);

        FehlerObjekt NehmeAuswahlenZurueck(ServerParameter parameter, IList<Auswahl> auswahlen);
    }
}
