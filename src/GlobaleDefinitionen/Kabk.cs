/*
 * Maps a receipt header as a data contract. kabk_key_kund is a non-nullable int, so it reads as
 * zero when unset.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kopf eines Kassenbons (Tabelle kabk) mit dem Kunden.</summary>
    [DataContract]
    public class Kabk : AbbildungBasis
    {
        /// <summary>
        /// kabk_key_fili, kabk_kasse, kabk_key_kast and kabk_bonnr have the same types as the
        /// matching kabp fields.
        /// </summary>
        [DataMember] public int kabk_key_fili { get; set; }
        [DataMember] public byte kabk_kasse { get; set; }
        [DataMember] public int kabk_key_kast { get; set; }
        [DataMember] public int kabk_bonnr { get; set; }
        [DataMember] public int kabk_key_kund { get; set; }
    }
}
