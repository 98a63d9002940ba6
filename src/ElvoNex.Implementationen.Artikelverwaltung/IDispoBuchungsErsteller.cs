/*
 * Declares building BuchungDispoPlus bookings from open Abes entries, an article and a DispoInfo.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IDispoBuchungsErsteller
    {
        IList<BuchungDispoPlus> ErstelleBuchung(ServerParameter parameter, IList<Abes> offeneDispos, Artikeldaten artikel, DispoInfo dispoInfo);
    }
}
