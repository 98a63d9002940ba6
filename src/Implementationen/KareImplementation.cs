using ElvoNex.Datenzugriff;
using ElvoNex;

namespace Implementationen
{
    /// <summary>
    /// All behaviour comes from ImplementationenBasis with the given mapper. The parameterless
    /// constructor creates its own KareMapper.
    /// </summary>
    public class KareImplementation : ImplementationenBasis<GlobaleDefinitionen.Kare, IKareMapper>, GlobaleDefinitionen.IKareService
    {
        /// <summary>
        /// Legt eine Instanz des Typen KareImplementation an.
        /// </summary>
        public KareImplementation()
            : base(new KareMapper())
        {
            // nichts weiter zu tun hier
        }

        /// <summary>
        /// Legt eine Instanz des Typen KareImplementation an, wobei mapper benutzt wird.
        /// </summary>
        /// <param name="mapper">Der zu verwendende Mapper.</param>
        public KareImplementation(IKareMapper mapper)
            : base(mapper)
        {
            // nichts weiter zu tun hier
        }

        /// <summary>
        /// Legt eine Instanz des Typen KareImplementation an, wobei mapper und sessionFactory benutzt werden.
        /// </summary>
        /// <param name="mapper">Der zu verwendende Mapper.</param>
        /// <param name="sessionFactory">Die zu verwendende Session Factory.</param>
        public KareImplementation(IKareMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
            // nichts weiter zu tun hier
        }
    }
}
