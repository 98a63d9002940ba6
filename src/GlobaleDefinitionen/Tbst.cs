using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Textbaustein (Tabelle tbst): der Text zu einem Platzhalter wie "[Gutschein]" in einer Kategorie wie "retoure".</summary>
    [DataContract]
    public class Tbst : AbbildungBasis
    {
        [DataMember] public short tbst_mandant { get; set; }
        [DataMember] public int tbst_key_tbst { get; set; }
        [DataMember] public string tbst_kategorie { get; set; }
        [DataMember] public string tbst_platzhalter { get; set; }
        [DataMember] public string tbst_text { get; set; }
    }
}
