using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein gespeicherter Standardwert (Tabelle stand): der Wert einer Eigenschaft (stand_bez) in einer Maske (stand_control),
    /// fuer alle (stand_editor = Konstanten.DefaultEditor) oder einen Benutzer.</summary>
    [DataContract]
    public class Standardwert : AbbildungBasis
    {
        [DataMember] public short stand_mandant { get; set; }
        [DataMember] public string stand_control { get; set; }
        [DataMember] public short stand_editor { get; set; }
        [DataMember] public string stand_bez { get; set; }
        [DataMember] public string stand_wert { get; set; }
    }
}
