using System.Collections.Generic;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Bucht Wareneingaenge samt Stornos (negative Mengen), schreibt die Saison fort und erzeugt die Etikettendruckjobs.</summary>
    public interface IWareneingangBuchungsService
    {
        /// <summary>
        /// Negative quantities in buchungen are booked as cancellations;
        /// laufendeNummerZurueckSetzen decides whether the running number is reset.
        /// </summary>
        FehlerObjekt Buche(IList<BuchungWareneingang> buchungen, bool laufendeNummerZurueckSetzen);
    }
}
