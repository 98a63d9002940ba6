/*
 * Stores articles built from Brie groups together with their BuchungZugangAbgang entries. Both
 * methods take the same three lists, and the read-only counters expose how many saves ran and the
 * batch size per import.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    public interface IAutoBridgeArtikelSpeicherer
    {
        void SpeichereArtikel(ServerParameter serverParameter,
            IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter, IList<Brie> zuSpeicherndeBrieGruppe,
            IList<BuchungZugangAbgang> zugangAbgang);

        void SpeichereListen(ServerParameter serverParameter,
            IList<BrieArtikelErzeugerParameter> listeBrieArtikelErzeugerParameter,
            IList<Brie> zuSpeicherndeBrieGruppe,
            IList<BuchungZugangAbgang> zugangAbgang);
        /// <summary>
        /// Read-only counters; the contract does not say when they reset.
        /// </summary>
        int AnzahlDurchgefuehrteSpeichervorgaenge { get; }
        int AnzahlArtikelProImport { get; }
    }
}
