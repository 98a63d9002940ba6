/*
 * Declares an update taking one BuchungDispoMinus plus two OffeneDispos lists and returning
 * positions, with settable Meldungen, SortimentsnameDerBeiMehrerenLieferantenVorkommt and
 * SortimentsnummerDieBeiMehrerenLieferantenVorkommt properties beside the return value.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IBestellpositionenAktualisierer
    {
        IList<BuchungDispoMinusPosition> Aktualisiere(BuchungDispoMinus buchung, IList<OffeneDispos> offeneBestellugen, IList<OffeneDispos> offeneDispos);

        IList<string> Meldungen { get; set; }

        string SortimentsnameDerBeiMehrerenLieferantenVorkommt { get; set; }

        int SortimentsnummerDieBeiMehrerenLieferantenVorkommt { get; set; }
    }
}
