/*
 * Extends IDatenMapper<Mapl> with two Mapl lookups: one over a list of keyAgru values, one for a
 * single keyAgru and keyAaus pair.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMaplMapper : IDatenMapper<Mapl>
    {
        IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, string kontext, string spaltenDefinition, IList<int> keyAgruListe);
        IList<Mapl> HoleAlleMaplAktivUndNichtAktiv(ServerParameter parameter, int keyAgru, byte keyAaus);
    }
}
