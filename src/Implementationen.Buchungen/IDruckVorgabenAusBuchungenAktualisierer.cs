/*
 * Declares two void steps, Lade with server parameters and Aktualisiere over IBuchung lists.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen.Buchungen
{
    public interface IDruckVorgabenAusBuchungenAktualisierer
    {
        void Lade(ServerParameter serverParameter);

        void Aktualisiere(IList<IBuchung> buchungen);
    }
}
