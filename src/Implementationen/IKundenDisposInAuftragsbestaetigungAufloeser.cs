/*
 * Contract for booking selected customer assignments of open dispos into a customer's order
 * confirmation, with database access set through InitialisiereDbZugriff.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IKundenDisposInAuftragsbestaetigungAufloeser
    {
        void InitialisiereDbZugriff(IDbZugriff dbzugriff);

        Ergebnis Erstelle(ServerParameter serverParameter, IList<KundeEinerDispoZuordnenAuswahl> auswahlen, KundSuche kunde, string bemerkung, bool auftragErstellen, bool inOffenenAuftragBuchen);
    }
}
