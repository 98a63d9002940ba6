namespace Implementationen
{
    /// <summary>Prueft die NOS-Mengen, die in die abes geschrieben werden.</summary>
    public class NosMengenPruefer : INosMengenPruefer
    {
        /// <summary>Die neue Menge, wenn sie groesser 0 ist, sonst die bisherige.</summary>
        public decimal? LiefereWertGroesser0(decimal? wert, decimal? bisherigerWert)
        {
            return wert > 0 ? wert : bisherigerWert;
        }

        /// <summary>Eine Minmenge ueber der Maxmenge passt nicht.</summary>
        public bool PassenMinUndMaxNichtZusammen(decimal? minMenge, decimal? maxMenge)
        {
            return minMenge > maxMenge;
        }
    }
}
