/*
 * Declares building the filter criteria for one BkorWerte evaluation of an article.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenAuswertungBkorFilterFabrik
    {
        IList<Filterkriterium> ErmittleFilterFuer(Artikeldaten artikel, BkorWerte bkorwert);
    }
}
