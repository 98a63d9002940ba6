/*
 * Mans service whose one addition takes the first row of HoleAlle.
 */
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MansImplementation : ImplementationenBasis<Mans, MansMapper>, IMansService
    {
        public MansImplementation() : base(new MansMapper())
        {
        }

        public MansImplementation(MansMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public Mans HoleStandardwerteMitBezeichnung(ServerParameter parameter)
        {
            // Having no rows, or a failed read that the base turns into an empty list, gives null.
            return HoleAlle(parameter).FirstOrDefault();
        }
    }
}
