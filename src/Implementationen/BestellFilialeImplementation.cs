/*
 * Serves the branch records that BestellBriefImplementation loads through HoleAlle. The class adds
 * no logic and only passes a mapper, and optionally a session factory, to ImplementationenBasis.
 */
namespace Implementationen
{
    using ElvoNex.Datenzugriff;

    using GlobaleDefinitionen;

    public class BestellFilialeImplementation : ImplementationenBasis<BestellFiliale, IBestellFilialeMapper>,
                                                IBestellFilialeService
    {
        /// <summary>
        /// Uses a new BestellFilialeMapper.
        /// </summary>
        public BestellFilialeImplementation()
            : this(new BestellFilialeMapper())
        {
        }

        public BestellFilialeImplementation(IBestellFilialeMapper mapper)
            : base(mapper)
        {
        }

        public BestellFilialeImplementation(IBestellFilialeMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }
    }
}
