using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Eintrag des Anfrageprotokolls (Tabelle reql); reql_exception haelt den Fehler einer Anfrage.</summary>
    [DataContract]
    public class Reql : AbbildungBasis
    {
        [DataMember] public short reql_mandant { get; set; }
        [DataMember] public int reql_key_reql { get; set; }
        [DataMember] public string reql_exception { get; set; }
    }
}
