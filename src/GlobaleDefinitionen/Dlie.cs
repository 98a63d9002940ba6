using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Datensatz der Tabelle dlie (nur Mandant und Schluessel werden vom Code genannt).</summary>
    [DataContract]
    public class Dlie : AbbildungBasis
    {
        [DataMember] public short dlie_mandant { get; set; }
        [DataMember] public int dlie_key_dlie { get; set; }

        public override string Key
        {
            get { return dlie_key_dlie.ToString(); }
        }
    }
}
