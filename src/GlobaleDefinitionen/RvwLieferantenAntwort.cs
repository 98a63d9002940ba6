/*
 * Carries one supplier answer for a set of selected return positions in a single object: credit
 * amount and date, answer code, whether the customer was told, and whether goods are booked into
 * stock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Antwort des Lieferanten auf ausgewaehlte Retouren (Gutschrift, Antwortart, Bestandsbuchung).</summary>
    [DataContract]
    public class RvwLieferantenAntwort
    {
        /// <summary>
        /// These are position keys as in RetourenUebersicht.rvwp_key_rvwp; the one answer covers
        /// all of them.
        /// </summary>
        [DataMember] public IList<int> AusgewaehlteRetourenKeys { get; set; }
        [DataMember] public decimal Gutschriftswert { get; set; }
        [DataMember] public DateTime Datum { get; set; }
        [DataMember] public short LieferantenAntwort { get; set; }
        [DataMember] public bool KundeIstBenachrichtigt { get; set; }
        [DataMember] public bool InDenBestandBuchen { get; set; }
        [DataMember] public int KeyFiliEmpfangene { get; set; }
    }
}
