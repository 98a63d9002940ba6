using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine aus imda zerlegte Kassenbonposition eines Kassenimports, die nachbearbeitet wird.</summary>
    [DataContract]
    public class InbPosition : Kabp
    {
        /// <summary>Der Importtyp des imda-Satzes (InbImportTyp).</summary>
        [DataMember] public byte ImportTyp { get; set; }
        [DataMember] public decimal? ReduBetragBrutto { get; set; }
        [DataMember] public string Aktion { get; set; }
    }
}
