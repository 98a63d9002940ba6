/*
 * Reads the saved list rows (ferg) for the caller's mandant, a list type and a key. If
 * DefinitionenErmittler knows the list type, only rows whose list reference is a defined column
 * are kept, sorted by that reference. Other list types get the query result unchanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FergImplementation : ImplementationenBasis<Ferg, DatenMapper<Ferg>>, IFergService
    {
        /// <summary>
        /// Replaceable through the second constructor; the default builds a new
        /// DefinitionenErmittler.
        /// </summary>
        private readonly DefinitionenErmittler _DefinitionenErmittler;

        public FergImplementation() : this(new DefinitionenErmittler())
        {
        }

        public FergImplementation(DefinitionenErmittler definitionenErmittler) : base(new DatenMapper<Ferg>())
        {
            _DefinitionenErmittler = definitionenErmittler;
        }

        public ObservableCollection<Ferg> HoleAlleFuer(ServerParameter parameter, string listentyp, int keyFerg)
        {
            var liste = HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "ferg_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "ferg_listentyp", listentyp),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "ferg_key_ferg", keyFerg)
            });
            var definitionen = _DefinitionenErmittler.ErmittleDefinitionenFuer(listentyp);
            // Example: definitions for 1 and 3 and rows with references 3, 2, 1 give 1, 3. A new
            // collection is built only in the filtered case.
            return definitionen == null ? liste : new ObservableCollection<Ferg>(liste.Where(x => definitionen.ContainsKey(x.ferg_listenreferenz)).OrderBy(x => x.ferg_listenreferenz));
        }
    }
}
