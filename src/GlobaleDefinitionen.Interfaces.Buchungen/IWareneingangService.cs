using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Bucht Wareneingaenge (wkop, wpar, wpag), den Bestand (abes) und den Abgang der offenen Dispo (bpag, abes_m_dispo).</summary>
    public interface IWareneingangService
    {
        /// <summary>
        /// Each call replaces BuchungsergebnisListe with one result per booking of this call.
        /// </summary>
        FehlerObjekt Buche(IList<BuchungWareneingang> buchungen);

        /// <summary>Das Ergebnis je Buchung des letzten Aufrufs von Buche.</summary>
        IList<IBuchungsergebnis> BuchungsergebnisListe { get; }
    }
}
