using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class LiefImplementation : ImplementationenBasis<Lief, DatenMapper<Lief>>, ILiefService
    {
        public LiefImplementation() : base(new DatenMapper<Lief>())
        {
        }

        public LiefImplementation(DatenMapper<Lief> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public ObservableCollection<Lief> HoleAlleFuerArtikelImport(ServerParameter parameter)
        {
            return HoleAlleFuerFilter(parameter, new[] { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "lief_mandant", parameter.Mandant) });
        }
    }
}
