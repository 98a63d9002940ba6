/*
 * Contract for building extended discount parameters from an article's list of conditions.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    public interface IRabattParameterAusKonditionenErsteller
    {
        ErweiterteRabattParameter ErstelleParameterFuerAvwAus(IList<Akek> konditionen);
    }
}
