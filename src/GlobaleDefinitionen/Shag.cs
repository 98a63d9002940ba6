/*
 * Carries the online shop text of one article, identified by client and shag_key_agru, with the
 * text itself in shag_memo.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Onlineshop-Text eines Artikels (Tabelle shag).</summary>
    [DataContract]
    public class Shag : AbbildungBasis
    {
        [DataMember] public short shag_mandant { get; set; }
        [DataMember] public int shag_key_agru { get; set; }
        [DataMember] public string shag_memo { get; set; }
    }
}
