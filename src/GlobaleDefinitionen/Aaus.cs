using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Ausfuehrung eines Artikels (Tabelle aaus): Farbe, Material, Form und die anderen Eigenschaften.</summary>
    [DataContract]
    public class Aaus : AbbildungBasis
    {
        [DataMember] public short aaus_mandant { get; set; }
        [DataMember] public int aaus_key_agru { get; set; }
        [DataMember] public byte aaus_key_aaus { get; set; }
        [DataMember] public string aaus_farbe { get; set; }
        [DataMember] public string aaus_matr { get; set; }
        [DataMember] public string aaus_form { get; set; }
        [DataMember] public string aaus_weite { get; set; }
        [DataMember] public string aaus_absa { get; set; }
        [DataMember] public string aaus_futter { get; set; }
        [DataMember] public string aaus_sohle { get; set; }
        [DataMember] public string aaus_lagerplatz { get; set; }
        [DataMember] public bool? aaus_nos_aktiv { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public DateTime? aaus_war_eing_dat { get; set; }
    }
}
