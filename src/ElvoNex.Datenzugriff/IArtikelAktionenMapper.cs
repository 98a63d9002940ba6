/*
 * Adds a lookup of the article actions for one keyAgru and keyAaus pair.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelAktionenMapper : IDatenMapper<ArtikelAktion>
    {
        IList<ArtikelAktion> HoleArtikelAktionenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
