using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FormImplementation : ImplementationenBasis<Form, DatenMapper<Form>>, IImplementation<Form>
    {
        public FormImplementation() : base(new DatenMapper<Form>())
        {
        }

        public FormImplementation(DatenMapper<Form> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
