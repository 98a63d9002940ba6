using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Systemrecht eines Benutzers (Tabelle bere): die Zeile gibt dem Benutzer bere_userid das Recht bere_recht.</summary>
    [DataContract]
    public class Bere : AbbildungBasis
    {
        [DataMember] public short bere_userid { get; set; }
        [DataMember] public string bere_recht { get; set; }
    }
}
