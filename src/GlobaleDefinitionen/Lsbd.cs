using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Tabelle lsbd der Lieferscheine; der Code liest und schreibt sie nur ueber ihren Schluessel.</summary>
    [DataContract]
    public class Lsbd : AbbildungBasis
    {
        [DataMember] public short lsbd_mandant { get; set; }
        [DataMember] public int lsbd_key_lsbd { get; set; }
    }
}
