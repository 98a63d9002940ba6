/*
 * Risk class service adding one lookup for the default class.
 */
namespace GlobaleDefinitionen
{
    /// <summary>Risikoklassen (risi).</summary>
    public interface IRisiService : IImplementation<Risi>
    {
        Risi HoleStandardRisiko(ServerParameter parameter);
    }
}
