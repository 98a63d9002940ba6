using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Benutzer (Tabelle benu); benu_userid ist die Nummer, die als Editor gespeichert wird.</summary>
    [DataContract]
    public class Benu : AbbildungBasis
    {
        [DataMember] public short benu_userid { get; set; }
        [DataMember] public string benu_login { get; set; }
        [DataMember] public string benu_name { get; set; }
        [DataMember] public string benu_email { get; set; }
        [DataMember] public string benu_telefon { get; set; }
    }
}
