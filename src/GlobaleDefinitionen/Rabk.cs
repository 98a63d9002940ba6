using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Kopf der Rabatte (Tabelle rabk) eines Lieferanten (rabk_typ "L", rabk_key_rabk = Lieferant)
    /// oder eines Artikels (rabk_typ "A", rabk_key_rabk = agru-Schluessel, rabk_key_aaus = Ausfuehrung).
    /// </summary>
    [DataContract]
    public class Rabk : AbbildungBasis
    {
        [DataMember] public short rabk_mandant { get; set; }
        [DataMember] public string rabk_typ { get; set; }
        [DataMember] public int rabk_key_rabk { get; set; }
        [DataMember] public byte rabk_key_aaus { get; set; }
    }
}
