/*
 * Adds nothing to IImplementation<Rabm> and carries no [ServiceContract].
 */
namespace GlobaleDefinitionen
{
    public interface IRabmService : IImplementation<Rabm>
    {
    }
}
