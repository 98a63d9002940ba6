/*
 * Exposes the list of per-field transfer steps as IArtikelMerkmaleUebernahme items.
 */
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IMasMerkmalUebernahmeElemente
    {
        IList<IArtikelMerkmaleUebernahme> BetroffeneFelder { get; }
    }
}
