using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System.Collections.ObjectModel;
using System.ServiceModel;
using GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Datenzugriff.Artikelverwaltung;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// Stellt Methoden für die Implementation der offenen Dispos dar
    /// </summary>
    public class OffeneDisposImplementation : ImplementationenBasis<OffeneDispos, IOffeneDisposMapper>, IOffeneDisposService
    {
        /// <summary>
        /// Initialisiert eine neue Instanz vom Typ <see cref="OffeneDisposImplementation"/>
        /// </summary>
        public OffeneDisposImplementation()
            : this(DatenMapperFabrik.Erzeuge<IOffeneDisposMapper>())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz vom Typ <see cref="OffeneDisposImplementation"/>
        /// </summary>
        /// <param name="mapper"></param>
        public OffeneDisposImplementation(IOffeneDisposMapper mapper)
            : base(mapper)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz vom Typ <see cref="OffeneDisposImplementation"/>
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="sessionFactory"></param>
        public OffeneDisposImplementation(IOffeneDisposMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Holt offene Dispos
        /// </summary>
        /// <param name="serverParameter"></param>
        /// <param name="keyAgru"></param>
        /// <param name="keyAaus"></param>
        /// <returns></returns>
        public ObservableCollection<OffeneDispos> HoleOffeneDispos(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Passes the arguments straight to the mapper without checks, so a null
            // serverParameter reaches it unchanged. The filtering by keyAgru and keyAaus happens
            // there, and exceptions propagate to the caller.
            return Mapper.HoleOffeneDispos(serverParameter, keyAgru, keyAaus);
        }

        /// <summary>
        /// Holt offene Dispos eines Lieferanten
        /// </summary>
        /// <param name="serverParameter"></param>
        /// <param name="keylief"></param>
        /// <returns></returns>
        public ObservableCollection<OffeneDispos> HoleOffeneDisposVonLieferant(ServerParameter serverParameter, int keylief)
        {
            // Also a direct pass-through. The mapper alone decides which dispos belong to keylief
            // and what an unknown supplier returns.
            return Mapper.HoleOffeneDisposVonLieferant(serverParameter, keylief);
        }
    }
}
