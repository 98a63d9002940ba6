/*
 * Service for adre rows that takes all its behaviour from ImplementationenBasis with a plain
 * DatenMapper.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AdreImplementation : ImplementationenBasis<Adre, DatenMapper<Adre>>, IAdreService
    {
        public AdreImplementation() : base(new DatenMapper<Adre>())
        {
        }
    }
}
