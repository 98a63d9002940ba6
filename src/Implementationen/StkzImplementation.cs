/*
 * Service for Stkz records using a StammdatenMapper over stkz_mandant and stkz_key_stkz.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class StkzImplementation : ImplementationenBasis<Stkz, DatenMapper<Stkz>>, IStkzService
    {
        public StkzImplementation() : base(new StammdatenMapper<Stkz>("stkz_mandant", "stkz_key_stkz"))
        {
        }
    }
}
