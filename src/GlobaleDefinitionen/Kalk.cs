using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine VK-Kalkulation (Tabelle kalk): bis zu einem EK gilt der Faktor VK/EK, je Lieferant und Warengruppe (0 bzw. leer = alle).</summary>
    [DataContract]
    public class Kalk : AbbildungBasis
    {
        [DataMember] public short kalk_mandant { get; set; }
        [DataMember] public int kalk_key_kalk { get; set; }
        [DataMember] public int kalk_key_lief { get; set; }
        [DataMember] public string kalk_warengrp { get; set; }
        [DataMember] public decimal kalk_ek_bis { get; set; }
        [DataMember] public decimal kalk_kalkulation { get; set; }
    }
}
