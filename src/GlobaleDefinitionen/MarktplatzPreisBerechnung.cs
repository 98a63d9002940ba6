using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Wie die Marktplatzpreise einer Aktion berechnet werden: pauschal mit WertPreisSenkung, oder ueber die Matrix,
    /// deren Zeile nach Abverkaufsquote, Profitabilitaet oder VK akt. der Position gewaehlt wird.
    /// </summary>
    [DataContract]
    public class MarktplatzPreisBerechnung
    {
        [DataMember] public MarktplatzVkReduzierungsArt ReduzierungsArt { get; set; }
        [DataMember] public decimal WertPreisSenkung { get; set; }
        [DataMember] public bool AbverkaufsquoteVerwenden { get; set; }
        [DataMember] public bool ProfitabilityVerwenden { get; set; }
        [DataMember] public bool VkAktVerwenden { get; set; }
        [DataMember] public IList<PreisAenderungsMatrix> MatrixListe { get; set; }
        [DataMember] public KalkulationsBerechnungsart KalkulationsBerechnungsart { get; set; }
    }
}
