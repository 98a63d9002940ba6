/*
 * Bundles everything one customer letter report needs, namely the amount, logo, text blocks,
 * customer address and letter text, into one serializable object.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten des Kundenanschreibens zu einer Kundenretoure (rvwp) mit dem Logo des Mandanten.</summary>
    [DataContract]
    public class KundenanschreibenReportdaten
    {
        [DataMember] public int KeyRvwp { get; set; }
        [DataMember] public decimal Gutschriftswert { get; set; }
        [DataMember] public string LogoDateiname { get; set; }
        /// <summary>
        /// Holds the raw image bytes next to LogoDateiname; as a byte array, it is serialized
        /// inline with the rest of the letter data.
        /// </summary>
        [DataMember] public byte[] Logo { get; set; }
        [DataMember] public string Gutscheintextbaustein { get; set; }
        [DataMember] public string KundeAnrede { get; set; }
        [DataMember] public string KundeName { get; set; }
        [DataMember] public string KundeStrasse { get; set; }
        [DataMember] public string KundePlz { get; set; }
        [DataMember] public string KundeOrt { get; set; }
        /// <summary>
        /// The whole address as one string, in addition to the separate name, street, postal code
        /// and city fields.
        /// </summary>
        [DataMember] public string Kundenadresse { get; set; }
        /// <summary>
        /// A string, so the date arrives already as text rather than as a DateTime.
        /// </summary>
        [DataMember] public string Datum { get; set; }
        [DataMember] public string Briefanrede { get; set; }
        [DataMember] public string Brieftext { get; set; }
    }
}
