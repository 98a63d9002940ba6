using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using ElvoNex.Implementationen.Buchungen;

namespace Implementationen
{
    /// <summary>
    /// Das ARVKImplementation Objekt.
    /// Diese Klasse stellt die Methoden für die ARVKUebertragung zur Verfügung.
    /// </summary>
    public class ArvkImplementation : ImplementationenBasis<Arvk, IArvkMapper>, IArvkService
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ArvkImplementation"/> Klasse.
        /// </summary>
        public ArvkImplementation() 
            : base(DatenMapperFabrikImplementationenBuchungen.Erzeuge<IArvkMapper>())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ArvkImplementation"/> Klasse.
        /// </summary>
        public ArvkImplementation(IArvkMapper mapper) 
            : base(mapper)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ArvkImplementation"/> Klasse.
        /// </summary>
        public ArvkImplementation(IArvkMapper mapper, IDbSessionFactory sessionFactory) 
            : base(mapper, sessionFactory)
        {
        }
    }
}
