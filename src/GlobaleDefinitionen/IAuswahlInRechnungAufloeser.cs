/*
 * Has the same parameters as IAuswahlService.ErstelleRechnungenFuer but no WCF attributes.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public interface IAuswahlInRechnungAufloeser
    {
        ErgebnisListe Erstelle(ServerParameter parameter, IList<Auswahl> auswahlen, int keyFili, bool auswahlenZusammenfassen);
    }
}
