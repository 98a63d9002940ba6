/*
 * Service for form; the default mapper is a StammdatenMapper on the mandant and form columns.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FormImplementation : ImplementationenBasis<Form, DatenMapper<Form>>, IFormService
    {
        public FormImplementation() : base(new StammdatenMapper<Form>("form_mandant", "form_form"))
        {
        }

        public FormImplementation(DatenMapper<Form> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
