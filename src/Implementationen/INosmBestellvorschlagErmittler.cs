/*
 * Declares one void method over a NosmArtikel list; nothing is returned.
 */
using System.Collections.Generic;

namespace Implementationen
{
    public interface INosmBestellvorschlagErmittler
    {
        void ErstelleBestellvorschlaege(System.Collections.Generic.IList<GlobaleDefinitionen.NosmArtikel> listeNosmArtikel);
    }
}
