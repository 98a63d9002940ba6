/*
 * Service for Lsbp records built on ImplementationenBasis. Alongside the inherited behaviour it
 * adds three position queries, each passed straight to the mapper with its arguments unchanged.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;
using System.Collections.ObjectModel;


namespace Implementationen
{
    public class LsbpImplementation : ImplementationenBasis<Lsbp, ILsbpMapper>, ILsbpService
    {
        public LsbpImplementation() : base (new LsbpMapper())
        {}
        
        public LsbpImplementation(ILsbpMapper mapper) : base(mapper)
        {}

        public LsbpImplementation(ILsbpMapper mapper, IDbSessionFactory sessionFactory) : base(mapper,sessionFactory)
        {}

        /// <summary>
        /// Returns the positions for one delivery note; any filtering or empty-result handling is
        /// left to the mapper.
        /// </summary>
        public IList<Lsbp> HolePositionenFuer(ServerParameter parameter, string lieferschein)
        {
            return Mapper.HolePositionenFuer(parameter, lieferschein);
        }

        /// <summary>
        /// The dispatch and receipt variants take transfer positions and return observable
        /// collections from the mapper.
        /// </summary>
        public ObservableCollection<Lsbp> HoleVersandPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen)
        {
            return Mapper.HoleVersandPositionenFuer(parameter,positionen);
        }

        public ObservableCollection<Lsbp> HoleEmpfangPositionenFuer(ServerParameter parameter, IList<TrfsPosition> positionen)
        {
            return Mapper.HoleEmpfangPositionenFuer(parameter,positionen);
        }
    }
}
