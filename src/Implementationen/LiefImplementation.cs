/*
 * Lief service with three additions. HoleAlleFuerArtikelImport uses the base's filtered read, so
 * it yields an empty list on errors. The other two ensure a mapper and call LiefMapper directly,
 * letting exceptions through.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class LiefImplementation : ImplementationenBasis<Lief, LiefMapper>, ILiefService
    {
        public LiefImplementation() : base(new LiefMapper())
        {
        }

        public LiefImplementation(LiefMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public ObservableCollection<Lief> HoleAlleFuerArtikelImport(ServerParameter parameter)
        {
            // Only rows of the caller's mandant are returned; a null parameter throws here, before
            // the base's error handling.
            return HoleAlleFuerFilter(parameter, new[] { Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "lief_mandant", parameter.Mandant) });
        }

        public decimal ErmittleMaxLieferantennummer(ServerParameter parameter)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.ErmittleMaxLieferantennummer(parameter);
        }

        public ObservableCollection<Lief> HoleAlleLieferantenMitEmailadresse(ServerParameter parameter, IList<string> keyLiefs, bool istRetoure)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.HoleAlleLieferantenMitEmailadresse(parameter, keyLiefs, istRetoure);
        }
    }
}
