using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Etikettentyp des Etikettendrucks, bestimmt durch seine Bezeichnung.</summary>
    [DataContract]
    public class Etikettentyp
    {
        [DataMember] public string EtikettentypBezeichnung { get; set; }
    }
}
