/*
 * Adds nothing to IImplementation<Rabk> and carries no [ServiceContract].
 */
namespace GlobaleDefinitionen
{
    public interface IRabkService : IImplementation<Rabk>
    {
    }
}
