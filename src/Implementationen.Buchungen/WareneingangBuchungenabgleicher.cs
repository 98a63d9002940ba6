/*
 * Passes each goods-receipt booking of a list, one at a time and in list order, to a
 * single-booking reconciler.
 */
using System.Collections.Generic;
using GlobaleDefinitionen.Buchungen;
using Interfaces;

namespace Implementationen.Buchungen
{
    public class WareneingangBuchungenabgleicher : IWareneingangBuchungenabgleicher
    {
        private readonly IWareneingangBuchungsabgleicher _Buchungsabgleicher;

        /// <summary>
        /// The default constructor wires the concrete WareneingangBuchungsabgleicher. The second
        /// constructor lets another reconciler be injected.
        /// </summary>
        public WareneingangBuchungenabgleicher() :
            this(new WareneingangBuchungsabgleicher())
        {
        }

        public WareneingangBuchungenabgleicher(IWareneingangBuchungsabgleicher buchungsabgleicher)
        {
            _Buchungsabgleicher = buchungsabgleicher;
        }

        public void GleicheAb(IList<BuchungWareneingang> buchungen)
        {
            // A null or empty list returns without calling the reconciler at all.
            if (!_SindDieBuchungenGueltig(buchungen))
            {
                return;
            }

            foreach (var buchung in buchungen)
            {
                _Buchungsabgleicher.GleicheAb(buchung);
            }
        }

        private bool _SindDieBuchungenGueltig(IList<BuchungWareneingang> buchungen)
        {
            return buchungen != null &&
                   buchungen.Count > 0;
        }
    }
}
