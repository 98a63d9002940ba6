using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using ElvoNex.Implementationen.Buchungen;

namespace Implementationen
{
    /// <summary>
    /// Das ARekImplementation Objekt.
    /// Diese Klasse stellt die Methoden für die ARekUebertragung zur Verfügung.
    /// </summary>
    public class ArekImplementation : ImplementationenBasis<Arek, IArekMapper>, IArekService
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ArekImplementation"/> Klasse.
        /// </summary>
        public ArekImplementation()
            : base(DatenMapperFabrikImplementationenBuchungen.Erzeuge<IArekMapper>())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ArekImplementation"/> Klasse.
        /// </summary>
        public ArekImplementation(IArekMapper mapper)
            : base(mapper)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ArekImplementation"/> Klasse.
        /// </summary>
        public ArekImplementation(IArekMapper mapper, IDbSessionFactory sessionFactory) 
            : base(mapper, sessionFactory)
        {
        }
    }
}
