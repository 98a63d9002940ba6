/*
 * Contract that reports whether a filter list filters by Merkmale or BestellNr.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Interfaces
{
    public interface IVerwendeterFilterErmittler
    {
        bool WurdeNachMerkmaleOderBestellNrGefiltert(IList<Filterkriterium> filter);
    }
}
