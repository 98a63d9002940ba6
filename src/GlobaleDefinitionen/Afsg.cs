using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse eines Festsortiments mit ihrer Menge (Tabelle afsg).</summary>
    [DataContract]
    public class Afsg : AbbildungBasis
    {
        [DataMember] public int afsg_key_agru { get; set; }
        [DataMember] public byte afsg_key_aaus { get; set; }
        [DataMember] public byte afsg_pos_ref { get; set; }
        [DataMember] public int afsg_menge { get; set; }
    }
}
