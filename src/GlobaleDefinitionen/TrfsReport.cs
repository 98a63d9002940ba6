using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten des Transferberichts: Firma (mand_kurz), Ersteller (benu_login) und die Positionen je Artikellieferschein.</summary>
    [DataContract]
    public class TrfsReport
    {
        [DataMember] public string Sprache { get; set; }
        [DataMember] public string Firma { get; set; }
        [DataMember] public string Ersteller { get; set; }
        [DataMember] public List<TrfsPosition> Positionen { get; set; }
    }
}
