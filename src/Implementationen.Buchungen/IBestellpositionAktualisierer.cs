/*
 * Declares an update of BuchungDispoMinusPosition lists against OffeneDispos sizes, a settable
 * IBuchungDispoMinusFabrik exposed as BuchungsKopierer, and a read-only FsAnzahl count.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IBestellpositionAktualisierer
    {
        IList<BuchungDispoMinusPosition> Aktualisiere(IList<OffeneDispos> groessen, IList<BuchungDispoMinusPosition> buchungsPositionen);

        IBuchungDispoMinusFabrik BuchungsKopierer { get; set; }

        int FsAnzahl { get; }
    }
}
