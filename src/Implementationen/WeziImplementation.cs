using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Zuordnungen (wezi) von Rechnungspositionen zu Wareneingangspositionen.</summary>
    public class WeziImplementation : ImplementationenBasis<Wezi, IWeziMapper>, IWeziService
    {
        public WeziImplementation() : base(new WeziMapper())
        {
        }
    }
}
