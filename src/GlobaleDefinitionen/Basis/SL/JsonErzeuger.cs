using System.Collections.Generic;
using ElvoNex.Tools;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Basis.SL.GlobaleDefinitionen
{
    /// <summary>JSON einer Liste mit Newtonsoft.Json (JsonSerialisierer).</summary>
    public class JsonErzeuger<T> : IJsonErzeuger<T>
    {
        private readonly IJsonSerialisierer _Serialisierer = new JsonSerialisierer();

        public string ErzeugeAus(ServerParameter parameter, IList<T> elemente)
        {
            return _Serialisierer.Serialisiere(elemente);
        }
    }
}
