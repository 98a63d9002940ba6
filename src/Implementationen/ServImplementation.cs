/*
 * Service for Serv records using a StammdatenMapper over serv_mandant and serv_key_serv.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ServImplementation : ImplementationenBasis<Serv, DatenMapper<Serv>>, IServService
    {
        public ServImplementation() : base(new StammdatenMapper<Serv>("serv_mandant", "serv_key_serv"))
        {
        }
    }
}
