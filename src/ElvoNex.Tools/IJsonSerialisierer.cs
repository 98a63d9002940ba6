/*
 * Interface for turning objects into JSON text and back.
 */
namespace ElvoNex.Tools
{
    public interface IJsonSerialisierer
    {
        string Serialisiere(object objekt);
        T DeSerialisiere<T>(string json);
    }
}
