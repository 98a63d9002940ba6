using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Absender eines Bestell- oder Retourenbriefs: Mandant (mand, mans) mit Anschrift (adre aus mans_key_adre) und Logo.</summary>
    [DataContract]
    public class BestellMandant : AbbildungBasis
    {
        [DataMember] public int KeyMand { get; set; }
        [DataMember] public Mand Mand { get; set; }
        [DataMember] public Mans Mans { get; set; }
        [DataMember] public Adre Adre { get; set; }
        [DataMember] public byte[] Logo { get; set; }
    }
}
