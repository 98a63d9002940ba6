/*
 * Adds nothing to IImplementation<Batb> and has no [ServiceContract].
 */
namespace GlobaleDefinitionen
{
    public interface IBatbService : IImplementation<Batb>
    {
    }
}
