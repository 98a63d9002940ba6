using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Risikoklasse eines Artikels (Tabelle risi); risi_standard kennzeichnet die fuer neue Artikel.</summary>
    [DataContract]
    public class Risi : AbbildungBasis
    {
        [DataMember] public short risi_mandant { get; set; }
        [DataMember] public string risi_risiko { get; set; }
        [DataMember] public string risi_bez { get; set; }
        [DataMember] public bool risi_standard { get; set; }
    }
}
