/*
 * Data-access service for Brik records, which record imported files. It can find a record by its
 * exact file name or ask the mapper for the last imported file. The constructors choose between a
 * default BrikMapper, an injected mapper, or a mapper plus a session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System.Linq;

namespace Implementationen
{
    public class BrikImplementation : ImplementationenBasis<Brik, IBrikMapper>, IBrikService
    {
        public BrikImplementation()
            : base(new BrikMapper())
        {
        }

        public BrikImplementation(IBrikMapper mapper)
            : base(mapper)
        {
        }

        public BrikImplementation(IBrikMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        public Brik ErmittleImportierteDatei(ServerParameter serverParameter, string dateiname)
        {
            // An exact match on brik_dateiname; if several records match, only the first is
            // returned, and if none matches the result is null.
            var filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Text, Operator.Gleich, "brik_dateiname",
                                                             dateiname);
            var ergebnis = HoleAlleFuerFilter(serverParameter, filter);
            return ergebnis.FirstOrDefault();
        }

        public Brik ErmittleLetzteImportierteDatei(ServerParameter serverParameter)
        {
            // The mapper alone decides which file counts as the last one.
            return Mapper.HoleLetzteImportierteDatei(serverParameter);
        }
    }
}
