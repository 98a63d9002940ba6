/*
 * Settings for a NOSM booking run: the order number or whether a new one is generated, the
 * delivery date, the supplier choice, and the values for new order headers.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Vorgaben der NOSM-Buchung: Auftragsnummer, Liefertermin, Lieferantenwahl und die Werte für neue Bestellköpfe.</summary>
    [DataContract]
    public class NosmDispoParameter
    {
        [DataMember] public string Auftragsnummer { get; set; }
        [DataMember] public DateTime Liefertermin { get; set; }
        /// <summary>
        /// Corresponds to the argument of NosmArtikel.ErmittleKeyLiefFuerBuchung. When true, that
        /// method prefers the NOS supplier if one above 0 is set; when false, it takes the
        /// manufacturer's supplier.
        /// </summary>
        [DataMember] public bool BevorzugteLieferant { get; set; }
        [DataMember] public bool NeueAuftragsnummerErzeugen { get; set; }
        [DataMember] public int BkopVerteilschluessel { get; set; }
        [DataMember] public string BkopBestelleigenschaft { get; set; }
        [DataMember] public short BkopDisposaison { get; set; }
        /// <summary>
        /// Nullable, so the receiving branch can be left unset.
        /// </summary>
        [DataMember] public int? BkopEmpfangsfiliale { get; set; }
        [DataMember] public string Bemerkung { get; set; }
    }
}
