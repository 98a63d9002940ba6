/*
 * Adds a filtered read of Bkor key figures for one BkorWerte selection.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKennzahlenWerteBkorMapper : IDatenMapper<KennzahlenWerteBkor>
    {
        IList<KennzahlenWerteBkor> HoleKennzahlenBkor(ServerParameter serverParameter, IList<Filterkriterium> filter, BkorWerte bkorWert);
    }
}
