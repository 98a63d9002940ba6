using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Filiale (fili), an die bestellt wird oder die einen Beleg schickt, mit ihrer Anschrift (adre aus fili_key_adre).</summary>
    [DataContract]
    public class BestellFiliale : AbbildungBasis
    {
        /// <summary>
        /// Serialised on its own, so the key is there even when Fili is null.
        /// </summary>
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public Fili Fili { get; set; }
        [DataMember] public Adre Adre { get; set; }
    }
}
