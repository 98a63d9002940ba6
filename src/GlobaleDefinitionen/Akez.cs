using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Zeile einer Konditionszuordnung (Tabelle akez): die Zuordnung akez_key_akez umfasst die Konditionen
    /// akez_key_akek. Dispo-Positionen (bpag_key_akez) verweisen auf die Zuordnung, mit der ihr EK-Netto errechnet wurde.
    /// </summary>
    [DataContract]
    public class Akez : AbbildungBasis
    {
        [DataMember] public short akez_mandant { get; set; }
        [DataMember] public int akez_key_akez { get; set; }
        [DataMember] public int akez_key_akek { get; set; }
    }
}
