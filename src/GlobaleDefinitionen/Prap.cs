using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Rabattposition der Rabattverteilung einer Auftragsbestaetigung (Tabelle prap): prap_key_prap ist der Schluessel der Verteilung,
    /// den die Dispo-Positionen als bpag_key_prak tragen; je Rabatt eine Zeile (posnr 1..n).
    /// </summary>
    [DataContract]
    public class Prap : AbbildungBasis
    {
        [DataMember] public short prap_mandant { get; set; }
        [DataMember] public int prap_key_prap { get; set; }
        [DataMember] public byte prap_posnr { get; set; }
        [DataMember] public string prap_bez { get; set; }
        [DataMember] public decimal prap_rabatt { get; set; }
        [DataMember] public bool prap_additiv { get; set; }
    }
}
