/*
 * Size service. It loads all sizes through the base class and, in memory, keeps per size range the
 * row with the highest PosRef.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class GrpsImplementation : ImplementationenBasis<Grps, IGrpsMapper>, IGrpsService
    {
        public GrpsImplementation() : base(new GrpsMapper()) { }

        /// <summary>Je Groessengang die Groesse mit der hoechsten PosRef.</summary>
        public IList<Grps> HoleGroessteGroessePerGroessenGang(ServerParameter serverParameter)
        {
            // Example: a range with PosRef 1, 5 and 3 yields only its row with 5; ranges keep the
            // order in which they first appear.
            return HoleAlle(serverParameter).GroupBy(x => x.grps_gg).Select(gg => gg.OrderByDescending(x => x.grps_pos_ref).First()).ToList();
        }
    }
}
