/*
 * Service for Reva records on a plain DatenMapper that can also look up a single record by its
 * reva_reva value.
 */
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class RevaImplementation : ImplementationenBasis<Reva, DatenMapper<Reva>>, IRevaService
    {
        public RevaImplementation() : base(new DatenMapper<Reva>())
        {
        }

        public Reva LadeVersandart(ServerParameter parameter, string reva)
        {
            // Of all records matching the reva_reva filter the first is returned, or null when
            // none matches.
            return HoleAlleFuerFilter(parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "reva_reva", reva)).FirstOrDefault();
        }
    }
}
