/*
 * Mwkz service with a plain DatenMapper and only the inherited operations.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MwkzImplementation : ImplementationenBasis<Mwkz, DatenMapper<Mwkz>>, IMwkzService
    {
        public MwkzImplementation() : base(new DatenMapper<Mwkz>())
        {
        }
    }
}
