using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

        /// <summary>JSON der Liste; Spalten einer Listendefinition, die in fergListe nicht vorkommt, fallen weg (die gewaehlten und die fuer die Bearbeitung ergaenzten bleiben).</summary>
        public string ErzeugeAus(ServerParameter parameter, IList<T> elemente, IList<Ferg> fergListe, IDictionary<int, ListenDefinition> listenDefinitionen)
        {
            // Cast to int so the references compare with the int keys of listenDefinitionen.
            var gewaehlt = new HashSet<int>(fergListe.Select(f => (int)f.ferg_listenreferenz));
            // A column's JSON name is BindingName, else Feldname. An empty listenDefinitionen
            // removes nothing.
            var verborgen = listenDefinitionen.Where(d => !gewaehlt.Contains(d.Key))
                .Select(d => d.Value.BindingName ?? d.Value.Feldname).ToList();
            // Parsed as a JArray, so elemente must serialize to a JSON array.
            var zeilen = JArray.Parse(_Serialisierer.Serialisiere(elemente));
            foreach (var zeile in zeilen.OfType<JObject>())
            {
                // Rows that are not objects stay as they are. Removing a name the row lacks does
                // nothing.
                verborgen.ForEach(f => zeile.Remove(f));
            }
            return zeilen.ToString(Formatting.None);
        }
    }
}
