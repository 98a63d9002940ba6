using Newtonsoft.Json;

namespace ElvoNex.Tools
{
    /// <summary>JSON mit Newtonsoft.Json, etwa fuer Filtermakros und Einstellungen, die als Text gespeichert werden.</summary>
    public class JsonSerialisierer : IJsonSerialisierer
    {
        public string Serialisiere(object objekt)
        {
            return JsonConvert.SerializeObject(objekt);
        }

        public T DeSerialisiere<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
