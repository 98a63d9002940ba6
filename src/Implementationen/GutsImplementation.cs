/*
 * Voucher service that looks up a voucher by its exact number within the caller's mandant.
 */
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Gutscheine (guts) eines Mandanten.</summary>
    public class GutsImplementation : ImplementationenBasis<Guts, GutsMapper>, IGutsService
    {
        public GutsImplementation() : base(new GutsMapper())
        {
        }

        /// <summary>Der Gutschein mit der Nummer; keiner: null.</summary>
        public Guts Hole(ServerParameter parameter, string gutscheinnummer)
        {
            // parameter must not be null, because its Mandant is read for the filter. If several
            // rows match, the first one returned is used.
            return HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "guts_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "guts_nummer", gutscheinnummer)
            }).FirstOrDefault();
        }
    }
}
