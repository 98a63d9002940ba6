/*
 * Adds nothing to the base: the parameterless constructor uses a plain DatenMapper, and the other
 * takes mapper and session factory from the caller.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Kundennummern der Filialen bei ihren Lieferanten (lfkn).</summary>
    public class LfknImplementation : ImplementationenBasis<Lfkn, DatenMapper<Lfkn>>, ILfknService
    {
        public LfknImplementation() : base(new DatenMapper<Lfkn>())
        {
        }

        public LfknImplementation(DatenMapper<Lfkn> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
