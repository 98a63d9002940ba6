using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Transferlieferschein an eine Filiale, wie ihn der Scanner zeigt: Nummer, Absender, Mengen und der Artikel.</summary>
    [DataContract]
    public class TfLieferschein : AbbildungBasis
    {
        [DataMember] public string Lieferscheinnummer { get; set; }
        [DataMember] public string VonFiliale { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int Offen { get; set; }
        [DataMember] public EpArtikel Artikel { get; set; }
    }
}
