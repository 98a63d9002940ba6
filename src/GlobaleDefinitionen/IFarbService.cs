/*
 * Adds a lookup of the standard Farb to the generic operations.
 */
namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Farbe (farb).</summary>
    public interface IFarbService : IImplementation<Farb>
    {
        Farb HoleStandardFarbe(ServerParameter parameter);
    }
}
