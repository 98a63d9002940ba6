/*
 * Builds purchase (Arek) and sales (Arvk) price lists from Brie records per keyAgru and exposes
 * them as read-only lists. Initialisiere comes in a variant with and a variant without an explicit
 * Fili list.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAutoBridgePreiseErzeuger
    {
        IList<Arek> Einkaufpreise { get; }
        IList<Arvk> Verkaufpreise { get; }
        void Initialisiere(ServerParameter serverParameter);
        void Initialisiere(ServerParameter serverParameter, IList<Fili> filialen);
        /// <summary>
        /// Returns a bool rather than a FehlerObjekt.
        /// </summary>
        bool ErzeugePreise(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieDatenSaetze);
    }
}
