using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der fuer eine Retoure erstellte Gutschein (Nummer, Schluessel) oder die Fehler.</summary>
    [DataContract]
    public class RetourenGutscheinErstellenAntwort
    {
        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public string GutscheinNr { get; set; }
        [DataMember] public int KeyGuts { get; set; }
    }
}
