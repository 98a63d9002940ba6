/*
 * Each call returns a new DbSession, handing it DatenzugriffFabrik.ErzeugeDbZugriff as a delegate.
 */
namespace ElvoNex.Datenzugriff
{
    public class DbSessionFactory : IDbSessionFactory
    {
        public IDbSession CreateSession()
        {
            return new DbSession(DatenzugriffFabrik.ErzeugeDbZugriff);
        }
    }
}
