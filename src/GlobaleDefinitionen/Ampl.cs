using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Ausfuehrung eines Artikels, die auf einem Marktplatz gefuehrt wird (Tabelle ampl).</summary>
    [DataContract]
    public class Ampl : AbbildungBasis
    {
        [DataMember] public short ampl_mandant { get; set; }
        [DataMember] public int ampl_key_agru { get; set; }
        [DataMember] public byte ampl_key_aaus { get; set; }
        [DataMember] public int ampl_key_mapl { get; set; }
    }
}
