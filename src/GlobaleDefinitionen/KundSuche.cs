using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein gefundener Kunde mit der Anschrift (Anschriftart) und dem Ansprechpartner, fuer den gebucht wird.</summary>
    [DataContract]
    public class KundSuche
    {
        [DataMember] public int kund_key_kund { get; set; }
        [DataMember] public short adre_ansart { get; set; }
        [DataMember] public int kdap_key_kdap { get; set; }
    }
}
