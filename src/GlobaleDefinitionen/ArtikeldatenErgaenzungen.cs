using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Bezeichnungen zu den Schluesseln eines Artikels (Farbe, Saison, Jahreszeit, Risiko) fuer die Anzeige.</summary>
    [DataContract]
    public class ArtikeldatenErgaenzungen : AbbildungBasis
    {
        [DataMember] public string farb_bez { get; set; }
        [DataMember] public string sais_bez { get; set; }
        [DataMember] public byte sais_saison { get; set; }
        [DataMember] public string jzkz_bez { get; set; }
        [DataMember] public string risi_bez { get; set; }
    }
}
