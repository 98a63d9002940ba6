/*
 * Updates booking conditions for a keyLief from Akek conditions and zuordnungen. There is one
 * entry point for order processing and one for article management, plus a separate article price
 * update. Newly created assignments are read back through NeueZuordnungen.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    public interface IBuchungskonditionenAktualisierer
    {
        /// <summary>
        /// Read-only list of int keys; the contract does not say when it is filled.
        /// </summary>
        IList<int> NeueZuordnungen { get; }
        FehlerObjekt AktualisiereBuchungenVonAuftragsbearbeitung(ServerParameter parameter, int keyLief, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen);
        FehlerObjekt AktualisiereBuchungenVonArtikelverwaltung(ServerParameter parameter, int keyLief, IList<Akek> konditionen, IEnumerable<int> zuordnungen, IList<BuchungDispoEkKonditionen> buchungen);
        FehlerObjekt AktualisiereArtikelpreis(ServerParameter parameter);
    }
}
