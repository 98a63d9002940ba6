/*
 * A row of table afsk with no logic, deriving from AbbildungBasis like the other table mappings;
 * each DataMember column is carried by DataContractSerializer.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Der Kopf eines Festsortiments einer Ausfuehrung (Tabelle afsk).</summary>
    [DataContract]
    public class Afsk : AbbildungBasis
    {
        [DataMember] public int afsk_key_agru { get; set; }
        [DataMember] public byte afsk_key_aaus { get; set; }
        [DataMember] public short afsk_sortiment { get; set; }
        [DataMember] public string afsk_bez { get; set; }
        [DataMember] public string afsk_eannr { get; set; }
    }
}
