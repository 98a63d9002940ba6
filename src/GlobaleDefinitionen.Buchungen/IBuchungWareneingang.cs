/*
 * Contract for a goods-receipt booking, implemented by BuchungWareneingang: header fields such as
 * Mandant, Editor and dates, print and dispo option flags, and the list of positions per branch
 * and size.
 */
using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Ein Wareneingang eines Artikels (agru, aaus) mit seinen Positionen je Filiale und Groesse.</summary>
    public interface IBuchungWareneingang : IBuchung
    {
        short Mandant { get; set; }
        int Editor { get; set; }
        int KeyAgru { get; set; }
        byte KeyAaus { get; set; }
        DateTime EingangsDatum { get; set; }
        string LieferscheinNr { get; set; }
        string RechnungsNr { get; set; }
        DateTime? Rechnungsdatum { get; set; }
        bool DruckeEtikett { get; set; }
        bool DruckeKarteiKarte { get; set; }
        bool DruckeLieferschein { get; set; }
        /// <summary>
        /// The same flag exists in WeEinstellungen and WeErfassung.
        /// </summary>
        bool DisposNichtReduzieren { get; set; }
        bool DisposSindAbgeglichen { get; set; }
        string Beig { get; set; }
        DateTime? Valuta { get; set; }
        bool UvpAktivieren { get; set; }
        bool RestDisposStornieren { get; set; }
        bool SaisonFortSchreiben { get; set; }
        bool MitKundenbestellung { get; set; }
        /// <summary>
        /// Typed with the concrete BuchungWareneingangPosition, not IBuchungWareneingangPosition,
        /// so implementations must supply that class.
        /// </summary>
        IList<BuchungWareneingangPosition> Positionen { get; set; }
    }
}
