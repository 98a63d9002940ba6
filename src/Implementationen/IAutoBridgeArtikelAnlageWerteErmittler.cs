/*
 * Contract for the value gatherer. ErmittleWerte fills the read-only lists and KeyGebe, and the
 * remaining methods derive keys for a single Brie.
 */
using System.Collections.Generic;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAutoBridgeArtikelAnlageWerteErmittler
    {
        void ErmittleWerte(ServerParameter serverParameter, int keyBrik, int top);
        int ErmittleKeyAgru(ServerParameter serverParameter, Brie brie);
        int ErmittleAgruMatchcode(ServerParameter serverParameter, Brie brie);
        short ErmittleKeyMwkz(Brie ersteBrie, IEnumerable<Mwst> listeMwst);
        byte ErmittleJahreskennzeichen(Brie ersteBrie, IEnumerable<Sais> saisons);
        IList<Brie> AnzulegendeArtikel { get; }
        IList<Mwst> ListeMwst { get; }
        IList<Sais> ListeSaisons { get; }
        IList<Fili> ListeFilialen { get; }
        byte KeyGebe { get; }

        /// <summary>
        /// The implementation delegates this to the Brie service, so it does not require
        /// ErmittleWerte to have run.
        /// </summary>
        int ErmittleAnzahlNochZuVerarbeitendeArtikel(ServerParameter serverParameter, int keyBrik);
    }
}
