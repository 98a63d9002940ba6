/*
 * Carries one outgoing stock booking for the replacement article a customer receives with a
 * return, as an IBuchung. Parameter has no DataMember attribute, so the server parameters do not
 * travel with the serialized object and the receiving side has to set them again.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Abgang des Ersatzartikels, den ein Kunde zu seiner Retoure bekommt: Filiale, Artikel, Groesse, Menge und Preise.</summary>
    [DataContract]
    public class BuchungAbgangFuerKundenretoure : IBuchung
    {
        public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        /// <summary>
        /// A short here, while Bpag and Brie keep the same key as a byte, so copying from those
        /// widens without loss.
        /// </summary>
        [DataMember] public short KeyAaus { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public decimal Menge { get; set; }
        [DataMember] public decimal VkIst { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        [DataMember] public int KeyKund { get; set; }
        [DataMember] public int KeyPers { get; set; }
        [DataMember] public string BonNr { get; set; }
    }
}
