/*
 * Service for Tbst records on a plain DatenMapper, created only through its parameterless
 * constructor.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class TbstImplementation : ImplementationenBasis<Tbst, DatenMapper<Tbst>>, ITbstService
    {
        public TbstImplementation() : base(new DatenMapper<Tbst>())
        {
        }
    }
}
