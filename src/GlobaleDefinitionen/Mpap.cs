using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Position einer Marktplatzpreis-Aktion (Tabelle mpap): eine Artikelausfuehrung auf einem Marktplatz, mit EK,
    /// VK akt., dem geltenden (vk_mp) und dem neuen Marktplatzpreis (vk_neu), Kalkulation, Bestand, AQ und Profitabilitaet.
    /// </summary>
    [DataContract]
    public class Mpap : AbbildungBasis
    {
        [DataMember] public short mpap_mandant { get; set; }
        [DataMember] public int mpap_key_mpak { get; set; }
        [DataMember] public int mpap_key_mpap { get; set; }
        [DataMember] public int mpap_key_agru { get; set; }
        [DataMember] public byte mpap_key_aaus { get; set; }
        [DataMember] public int mpap_key_mapl { get; set; }
        [DataMember] public decimal mpap_ek_brutto { get; set; }
        [DataMember] public decimal mpap_ek_netto { get; set; }
        [DataMember] public decimal mpap_vk_akt { get; set; }
        [DataMember] public decimal? mpap_vk_mp { get; set; }
        [DataMember] public decimal? mpap_vk_neu { get; set; }
        [DataMember] public decimal mpap_kalkulation { get; set; }
        [DataMember] public decimal? mpap_neu_kalkulation { get; set; }
        [DataMember] public int mpap_bestand { get; set; }
        [DataMember] public decimal mpap_aq_prozent { get; set; }
        [DataMember] public decimal mpap_prof_prozent { get; set; }
        [DataMember] public DateTime? mpap_weggefallen_am { get; set; }
    }
}
