/*
 * Service for Risi records whose default mapper is a StammdatenMapper over risi_mandant and
 * risi_risiko, with a lookup of the record flagged in risi_standard.
 */
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class RisiImplementation : ImplementationenBasis<Risi, DatenMapper<Risi>>, IRisiService
    {
        public RisiImplementation() : base(new StammdatenMapper<Risi>("risi_mandant", "risi_risiko"))
        {
        }

        public RisiImplementation(DatenMapper<Risi> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>Die als Standard gekennzeichnete Risikoklasse des Mandanten (risi_standard); ohne sie null.</summary>
        public Risi HoleStandardRisiko(ServerParameter parameter)
        {
            // If several records carry the flag, whichever the filter query returns first is
            // taken.
            return HoleAlleFuerFilter(parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "risi_standard", true)).FirstOrDefault();
        }
    }
}
