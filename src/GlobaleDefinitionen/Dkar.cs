using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Datensatz der Tabelle dkar (nur Mandant und Schluessel werden vom Code genannt).</summary>
    [DataContract]
    public class Dkar : AbbildungBasis
    {
        [DataMember] public short dkar_mandant { get; set; }
        [DataMember] public int dkar_key_dkar { get; set; }

        public override string Key
        {
            get { return dkar_key_dkar.ToString(); }
        }
    }
}
