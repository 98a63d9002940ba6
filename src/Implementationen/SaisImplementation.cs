using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class SaisImplementation : ImplementationenBasis<Sais, DatenMapper<Sais>>, ISaisImplementation
    {
        public SaisImplementation() : base(new DatenMapper<Sais>())
        {
        }

        public SaisImplementation(DatenMapper<Sais> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>Die Saisons des Mandanten mit dieser Saisonnummer.</summary>
        public ObservableCollection<Sais> ErmittleAktuelleListeFuer(ServerParameter parameter, byte saisonnummer)
        {
            return HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "sais_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "sais_saison", saisonnummer)
            });
        }
    }
}
