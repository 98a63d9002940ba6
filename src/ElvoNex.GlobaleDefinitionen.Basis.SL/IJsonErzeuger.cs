using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Basis.SL
{
    /// <summary>Erzeugt aus einer Liste von Elementen den JSON-Text fuer den Client.</summary>
    public interface IJsonErzeuger<T>
    {
        string ErzeugeAus(ServerParameter parameter, IList<T> elemente);
        /// <summary>
        /// Like the first overload, but without the columns of listenDefinitionen that fergListe
        /// does not reference.
        /// </summary>
        string ErzeugeAus(ServerParameter parameter, IList<T> elemente, IList<Ferg> fergListe, IDictionary<int, ListenDefinition> listenDefinitionen);
    }
}
