/*
 * Set VPE values, calculate for a quantity, then read whether it fits and both differences.
 */
namespace Implementationen
{
    public interface IVpeKalkulator
    {
        bool IstDieMengePassend { get; }
        decimal DifferenzPlus { get; }
        decimal DifferenzMinus { get; }
        void SetzeWerteFuer(params int?[] vpe);
        void KalkuliereFuer(decimal menge);
    }
}
