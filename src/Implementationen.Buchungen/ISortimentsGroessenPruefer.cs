/*
 * Declares four checks over OffeneDispos: one collects the sizes of a sortiment, and three return
 * booleans comparing booking positions, sizes and sortiments against other lists.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface ISortimentsGroessenPruefer
    {
        /// <summary>
        /// Takes IEnumerable rather than IList, so any sequence of OffeneDispos can be passed.
        /// </summary>
        IList<OffeneDispos> HoleGroessenZuSortiment(OffeneDispos sortiment, IEnumerable<OffeneDispos> offeneDispos);
        bool PruefeSortimentsgroessen(IList<BuchungDispoMinusPosition> buchungspositionen, IList<OffeneDispos> groessen);
        bool GibtEsDieGroessenBeiDenAnderenSortimenten(IList<OffeneDispos> groessen, IList<OffeneDispos> bestellSortimente, IList<OffeneDispos> offeneDispos);

        bool GibtEsDasSortimentBeiDenAnderenLieferanten(OffeneDispos sortiment,
                                                        IList<OffeneDispos> bestellSortimente,
                                                        IList<OffeneDispos> offeneDispos);
    }
}
