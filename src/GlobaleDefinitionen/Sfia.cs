using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Schaufensterartikel des Webshops: sein Schluessel dort und seine EANs.</summary>
    [DataContract]
    public class Sfia
    {
        [DataMember] public int Key { get; set; }
        [DataMember] public List<string> Eans { get; set; } = new List<string>();
    }
}
