/*
 * Serves BestellMandant entities through the shared ImplementationenBasis logic; this class adds
 * only constructors that pass a mapper, and optionally a session factory, to the base.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BestellMandantImplementation : ImplementationenBasis<BestellMandant, IBestellMandantMapper>, IBestellMandantService, IImplementation<BestellMandant>
    {
        /// <summary>
        /// Without arguments, a new BestellMandantMapper is created and routed through the
        /// mapper-only constructor.
        /// </summary>
        public BestellMandantImplementation() : this(new BestellMandantMapper())
        {
        }

        public BestellMandantImplementation(IBestellMandantMapper mapper) : base(mapper)
        {
        }

        public BestellMandantImplementation(IBestellMandantMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
