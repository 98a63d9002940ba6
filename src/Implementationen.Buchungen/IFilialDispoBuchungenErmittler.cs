/*
 * Returns an Ergebnis wrapping a BuchungDispoPlus list built from one BuchungDispoPlus and
 * ErweiterteBuchungsParameter.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IFilialDispoBuchungenErmittler
    {
        Ergebnis<IList<BuchungDispoPlus>> ErstelleDispobungenFuerDieFilialen(BuchungDispoPlus dispoBuchung, ErweiterteBuchungsParameter buchungsParameter);
    }
}
