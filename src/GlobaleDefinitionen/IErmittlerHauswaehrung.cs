/*
 * Resolves the home currency, as a string, from the server parameters.
 */
namespace GlobaleDefinitionen
{
    public interface IErmittlerHauswaehrung
    {
        string ErmittleHauswaehrungFuer(ServerParameter parameter);
    }
}
