/*
 * Diku service with the generic IImplementation operations and nothing added.
 */
namespace GlobaleDefinitionen
{
    public interface IDikuService : IImplementation<Diku>
    {
    }
}
