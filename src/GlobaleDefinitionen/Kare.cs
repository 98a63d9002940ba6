/*
 * Carries one reduction row as a serializable DataContract. It uses the same branch, register,
 * kast and receipt-number fields as Kabt plus a position number, but unlike Kabt it has no mandant
 * field.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Reduzierung einer Kassenbonposition (Tabelle kare).</summary>
    [DataContract]
    public class Kare : AbbildungBasis
    {
        [DataMember] public int kare_key_fili { get; set; }
        [DataMember] public byte kare_kasse { get; set; }
        [DataMember] public int kare_key_kast { get; set; }
        [DataMember] public int kare_bonnr { get; set; }
        [DataMember] public int kare_bonpos { get; set; }
        /// <summary>
        /// Two independent code/amount pairs follow, and either can be filled without the other;
        /// the decimal amounts read 0 when unset.
        /// </summary>
        [DataMember] public string kare_redgru { get; set; }
        [DataMember] public decimal kare_redgru_betrag { get; set; }
        [DataMember] public string kare_aktion { get; set; }
        [DataMember] public decimal kare_aktion_betrag { get; set; }
    }
}
