/*
 * Kond service with the generic IImplementation operations and nothing more.
 */
namespace GlobaleDefinitionen
{
    public interface IKondService : IImplementation<Kond>
    {
    }
}
