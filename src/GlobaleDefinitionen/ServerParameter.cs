/*
 * Accompanies a service call with the caller's context: login and language, editor number, client
 * (Mandant) and dealer id, the database server and name to use, and the IposSelviro and IposVedes
 * flags.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Wer ruft auf: Benutzer, Sprache, Mandant und Datenbank eines Aufrufs.</summary>
    [DataContract]
    public class ServerParameter
    {
        [DataMember] public string UserId { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public short Editor { get; set; }
        [DataMember] public short Mandant { get; set; }
        [DataMember] public int Haendlerid { get; set; }
        [DataMember] public string DbServer { get; set; }
        [DataMember] public string DbName { get; set; }
        [DataMember] public bool IposSelviro { get; set; }
        [DataMember] public bool IposVedes { get; set; }
    }
}
