using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MatrImplementation : ImplementationenBasis<Matr, DatenMapper<Matr>>, IImplementation<Matr>
    {
        public MatrImplementation() : base(new DatenMapper<Matr>())
        {
        }

        public MatrImplementation(DatenMapper<Matr> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
