/*
 * Fges service built on ImplementationenBasis, whose constructors either default to a new
 * FgesMapper or take an injected mapper and session factory.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class FgesImplementation : ImplementationenBasis<Fges, IFgesMapper>, IFgesService
    {
        public FgesImplementation() : base(new FgesMapper()) { }
        public FgesImplementation(IFgesMapper mapper) : base(mapper) { }

        /// <summary>
        /// ctor - generiert fuer Unit-Testzwecke
        /// </summary>
	    public FgesImplementation(IFgesMapper mapper, IDbSessionFactory sessionFactory)
			: base(mapper, sessionFactory) { }
    }
}
