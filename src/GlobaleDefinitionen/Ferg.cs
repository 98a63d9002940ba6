using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Spalte einer Listeneinstellung (Tabelle ferg): Listentyp ("MPPA"), Listenreferenz der Spalte und ob sie sichtbar ist.</summary>
    [DataContract]
    public class Ferg : AbbildungBasis
    {
        [DataMember] public short ferg_mandant { get; set; }
        [DataMember] public int ferg_key_ferg { get; set; }
        [DataMember] public string ferg_listentyp { get; set; }
        [DataMember] public short ferg_listenreferenz { get; set; }
        [DataMember] public bool ferg_sichtbar { get; set; }
    }
}
