using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class SaisImplementation : ImplementationenBasis<Sais, DatenMapper<Sais>>, ISaisImplementation
    {
        private readonly IOptiService _OptiService = new OptiImplementation();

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

        /// <summary>Die Saison der Standardware: von den Saisons mit der Saisonnummer aus Option 135 die zuletzt beginnende; ohne Option null.</summary>
        public Sais ErmittleSaisonStandardware(ServerParameter parameter)
        {
            var saisonnummer = _OptiService.HoleIntWertMitDefault(parameter, 135, -1);
            return saisonnummer < 0 ? null : ErmittleAktuelleListeFuer(parameter, (byte)saisonnummer).OrderByDescending(x => x.sais_von).FirstOrDefault();
        }

        /// <summary>Die Saison für neue Artikel und Aufträge: die des Mandanten, die zuletzt begonnen hat (sais_von bis heute).</summary>
        public Sais ErmittleSaisonBeiNeuanlage(ServerParameter parameter)
        {
            var heute = DatumsBereitsteller.Jetzt();
            return HoleAlleFuerFilter(parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "sais_mandant", parameter.Mandant))
                .Where(x => x.sais_von <= heute).OrderByDescending(x => x.sais_von).FirstOrDefault();
        }
    }
}
