/*
 * Builds BuchungZugangAbgang entries for an article group (keyAgru) from Brie records and exposes
 * them through ZugaengeAbgaenge.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    public interface IAutoBridgeBestandErzeuger
    {
        IList<BuchungZugangAbgang> ZugaengeAbgaenge { get; }
        void ErzeugeBestaende(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieGruppe);
        /// <summary>
        /// Initialisation either from a ServerParameter or from a given list of Fili.
        /// </summary>
        void Initialisere(ServerParameter serverParameter);
        void Initialisere(IList<Fili> filialen);
    }
}
