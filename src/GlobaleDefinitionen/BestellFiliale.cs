using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Filiale als Absender eines Belegs: Filiale (fili) und ihre Anschrift.</summary>
    [DataContract]
    public class BestellFiliale
    {
        [DataMember] public Fili Fili { get; set; }
        [DataMember] public Adre Adre { get; set; }

        public int KeyFili
        {
            get { return Fili == null ? 0 : Fili.fili_key_fili; }
        }
    }
}
