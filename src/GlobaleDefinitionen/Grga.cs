using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Groessengang, den der Standardbridge-Import aus einem FEDAS-Groessengang erzeugt hat (Tabelle grga): grga_gg_herkunft ist der Groessengang der Herkunft, grga_gg der eigene.</summary>
    [DataContract]
    public class Grga : AbbildungBasis
    {
        [DataMember] public short grga_mandant { get; set; }
        [DataMember] public string grga_gg { get; set; }
        [DataMember] public string grga_gg_herkunft { get; set; }

        public override string Key
        {
            get { return grga_gg; }
        }
    }
}
