/*
 * Creates IDbSession objects; DbSessionFactory builds a new one per call.
 */
namespace ElvoNex.Datenzugriff
{
    public interface IDbSessionFactory
    {
        IDbSession CreateSession();
    }
}
