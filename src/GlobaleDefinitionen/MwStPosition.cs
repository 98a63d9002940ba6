/*
 * A serializable total of one document for a single VAT rate. Gross, net and tax amount are stored
 * separately, and nothing here computes them or checks that they agree.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Summe eines Belegs zu einem Mehrwertsteuersatz.</summary>
    [DataContract]
    public class MwStPosition
    {
        [DataMember] public decimal MwstSatz { get; set; }
        [DataMember] public decimal Brutto { get; set; }
        [DataMember] public decimal Netto { get; set; }
        [DataMember] public decimal MwstWert { get; set; }
    }
}
