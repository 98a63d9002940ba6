using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein offener Auftrag (bkop) mit der Einstellung seines Lieferanten zur einheitlichen Lieferterminregulierung (lein).</summary>
    [DataContract]
    public class BestellInfo : AbbildungBasis
    {
        [DataMember] public int bkop_bestnr { get; set; }
        [DataMember] public string bkop_Auftragsnr { get; set; }
        [DataMember] public bool lein_einheitlicher_liefertermin { get; set; }
    }
}
