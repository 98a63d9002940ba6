using System.Collections.Generic;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Storniert Mengen gebuchter Wareneingaenge (wpag) einer Filiale und senkt deren Bestand.</summary>
    public interface IWareneingangStornoService
    {
        /// <summary>
        /// Takes quantities off booked receipts (wpag) and lowers the branch stock.
        /// </summary>
        FehlerObjekt Buche(IList<BuchungWareneingangStorno> buchungen);
    }
}
