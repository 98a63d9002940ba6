using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Standardwerte des Artikelimports je Lieferant (Tabelle lein; lein_key_lief 0: fuer alle Lieferanten).</summary>
    [DataContract]
    public class Lein : AbbildungBasis
    {
        [DataMember] public int lein_key_lief { get; set; }
        [DataMember] public string lein_default_farb { get; set; }
        [DataMember] public string lein_default_matr { get; set; }
        [DataMember] public string lein_default_wgru { get; set; }
    }
}
