/*
 * Updates delivery dates for a list of order numbers and returns an ErgebnisListe.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IEinheitlicherLieferterminAktualisierer
    {
        ErgebnisListe Aktualisiere(ServerParameter serverParameter, List<int> bestellnummern);
    }
}
