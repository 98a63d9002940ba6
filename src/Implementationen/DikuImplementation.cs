/*
 * Binds Diku to ImplementationenBasis, using a new DikuMapper unless a mapper is passed in.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Kundenzuordnungen offener Dispos (diku).</summary>
    public class DikuImplementation : ImplementationenBasis<Diku, IDikuMapper>, IDikuService
    {
        public DikuImplementation() : this(new DikuMapper())
        {
        }

        public DikuImplementation(IDikuMapper mapper) : base(mapper)
        {
        }
    }
}
