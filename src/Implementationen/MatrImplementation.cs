/*
 * Matr service using a StammdatenMapper built from the column names matr_mandant and matr_matr;
 * the second constructor takes mapper and session factory from the caller.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MatrImplementation : ImplementationenBasis<Matr, DatenMapper<Matr>>, IMatrService
    {
        public MatrImplementation() : base(new StammdatenMapper<Matr>("matr_mandant", "matr_matr"))
        {
        }

        public MatrImplementation(DatenMapper<Matr> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
