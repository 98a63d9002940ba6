/*
 * Contract for NOS quantities: positive-value fallback and min/max consistency.
 */
namespace Implementationen
{
    public interface INosMengenPruefer
    {
        decimal? LiefereWertGroesser0(decimal? wert, decimal? bisherigerWert);
        bool PassenMinUndMaxNichtZusammen(decimal? minMenge, decimal? maxMenge);
    }
}
