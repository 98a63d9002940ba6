/*
 * Service for Trmk records using a StammdatenMapper over trmk_mandant and trmk_trademark.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class TrmkImplementation : ImplementationenBasis<Trmk, DatenMapper<Trmk>>, ITrmkService
    {
        public TrmkImplementation() : base(new StammdatenMapper<Trmk>("trmk_mandant", "trmk_trademark"))
        {
        }
    }
}
