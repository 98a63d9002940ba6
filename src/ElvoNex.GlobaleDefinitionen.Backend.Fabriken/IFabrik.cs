/*
 * Creates instances of a requested T; Fabrik implements it through reflection.
 */
namespace ElvoNex.GlobaleDefinitionen.Backend.Fabriken
{
    public interface IFabrik
    {
        T Erzeuge<T>();
    }
}
