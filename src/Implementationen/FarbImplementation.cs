/*
 * Color master data through a StammdatenMapper on the mandant and farbe columns, plus a lookup of
 * the color flagged as standard.
 */
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FarbImplementation : ImplementationenBasis<Farb, DatenMapper<Farb>>, IFarbService
    {
        public FarbImplementation() : base(new StammdatenMapper<Farb>("farb_mandant", "farb_farbe"))
        {
        }

        public FarbImplementation(DatenMapper<Farb> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>Die als Standard gekennzeichnete Farbe des Mandanten (farb_standard); ohne sie null.</summary>
        public Farb HoleStandardFarbe(ServerParameter parameter)
        {
            // If several rows carry farb_standard true, the first one returned by the query is
            // used.
            return HoleAlleFuerFilter(parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "farb_standard", true)).FirstOrDefault();
        }
    }
}
