/*
 * Declares BerechneSummen over one RetourenBeleg and read-only decimal totals in five groups, each
 * with brutto, MwSt and netto, plus two MwStPosition lists.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IRetourenBelegSummenHelper
    {
        decimal GesamtRetourenSummeBrutto { get; }
        decimal GesamtMwstRetourenSumme { get; }
        decimal GesamtRetourenSummeNetto { get; }

        decimal GesamtVersandkostenBrutto { get; }
        decimal GesamtMwstVersandkosten { get; }
        decimal GesamtVersandkostenNetto { get; }

        decimal GesamtReparaturkostenBrutto { get; }
        decimal GesamtMwstReparaturkosten { get; }
        decimal GesamtReparaturkostenNetto { get; }

        decimal GesamtSonstiges1Brutto { get; }
        decimal GesamtMwstSonstiges1 { get; }
        decimal GesamtSonstiges1Netto { get; }

        decimal GesamtSonstiges2Brutto { get; }
        decimal GesamtMwstSonstiges2 { get; }
        decimal GesamtSonstiges2Netto { get; }

        IList<MwStPosition> MwStVersandkosten { get; }
        IList<MwStPosition> MwStPositionen { get; }

        /// <summary>
        /// The totals have only getters, so their values come from BerechneSummen or other
        /// implementation code, never from callers.
        /// </summary>
        void BerechneSummen(RetourenBeleg beleg);
    }
}
