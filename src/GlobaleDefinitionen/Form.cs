using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Form (Tabelle form).</summary>
    [DataContract]
    public class Form : AbbildungBasis
    {
        [DataMember] public short form_mandant { get; set; }
        [DataMember] public string form_form { get; set; }
        [DataMember] public string form_bez { get; set; }

        public override string Key
        {
            get { return form_form; }
        }

        public override string Bezeichnung
        {
            get { return form_bez; }
        }
    }
}
