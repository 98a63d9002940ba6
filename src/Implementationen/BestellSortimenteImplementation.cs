/*
 * Serves BestellSortimente entities through ImplementationenBasis and adds one query that passes
 * server and order parameters plus an integer key straight to the mapper.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System.Collections.ObjectModel;

namespace Implementationen
{
    public class BestellSortimenteImplementation : ImplementationenBasis<BestellSortimente, IBestellSortimenteMapper>, IBestellSortimenteService, IImplementation<BestellSortimente>
    {
        /// <summary>
        /// Without arguments, a new BestellSortimenteMapper is created and routed through the
        /// mapper-only constructor.
        /// </summary>
        public BestellSortimenteImplementation() : this(new BestellSortimenteMapper())
        {
        }

        public BestellSortimenteImplementation(IBestellSortimenteMapper mapper) : base(mapper)
        {
        }

        public BestellSortimenteImplementation(IBestellSortimenteMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }     

        /// <summary>
        /// Returns the mapper's collection unchanged; no parameters, including keyFili, are checked
        /// here, so filtering and null handling rest with the mapper.
        /// </summary>
        public ObservableCollection<BestellSortimente> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili)
        {
            return Mapper.HoleAlleFuerParameter(serverParameter, bestellParameter, keyFili);
        }
    }
}
