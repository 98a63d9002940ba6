/*
 * Serves the order headers that BestellBriefImplementation filters by order number through
 * HoleAlleFuerFilter. The class has no logic of its own and only passes a mapper, and optionally a
 * session factory, to ImplementationenBasis.
 */
namespace Implementationen
{
    using ElvoNex.Datenzugriff;
    using ElvoNex.Implementationen.Buchungen;

    using GlobaleDefinitionen;

    public class BestellKopfImplementation : ImplementationenBasis<BestellKopf, IBestellKopfMapper>,
                                             IBestellKopfService
    {
        /// <summary>
        /// Uses a new BestellKopfMapper.
        /// </summary>
        public BestellKopfImplementation()
            : this(new BestellKopfMapper())
        {
        }

        public BestellKopfImplementation(IBestellKopfMapper mapper)
            : base(mapper)
        {
        }

        public BestellKopfImplementation(IBestellKopfMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }
    }
}
