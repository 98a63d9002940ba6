/*
 * Sends the selection for the returns overview in one object. The key, status and type fields
 * correspond to the rvwp columns of RetourenUebersicht, so the int keys use 0 and the nullable
 * status, type and date fields use null for no limit.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Auswahl der Retourenuebersicht; ein leeres Feld (0, null) schraenkt nicht ein.</summary>
    [DataContract]
    public class RvwUebersichtFilterParameter
    {
        [DataMember] public IList<int> KeyRvwp { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public DateTime? Von { get; set; }
        [DataMember] public DateTime? Bis { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public int KeyKund { get; set; }
        /// <summary>
        /// Takes the byte values of StatusLieferantEnum, e.g. 9 for Erledigt.
        /// </summary>
        [DataMember] public byte? KeyStatusLieferant { get; set; }
        [DataMember] public byte? KeyStatusKunde { get; set; }
        [DataMember] public byte? KeyRetourenArt { get; set; }
        [DataMember] public string Retourennr { get; set; }
        [DataMember] public bool ErledigteAnzeigen { get; set; }
        [DataMember] public int? BenuUserId { get; set; }
        [DataMember] public bool MitBild { get; set; }
    }
}
