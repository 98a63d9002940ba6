using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Onlineshop (Tabelle shop) mit dem Format seiner Shopart (shar_format aus shar).</summary>
    [DataContract]
    public class Shop : AbbildungBasis
    {
        [DataMember] public short shop_mandant { get; set; }
        [DataMember] public short shop_key_shop { get; set; }
        [DataMember] public short shop_key_shar { get; set; }
        [DataMember] public string shar_format { get; set; }
    }
}
