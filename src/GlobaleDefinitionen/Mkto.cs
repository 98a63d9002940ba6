using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Marketingobjekt (Tabelle mkto): das Postfach, aus dem Belege per Mail an Lieferanten und Kunden gehen.</summary>
    [DataContract]
    public class Mkto : AbbildungBasis
    {
        [DataMember] public short mkto_mandant { get; set; }
        [DataMember] public int mkto_key_mkto { get; set; }
        [DataMember] public string mkto_name { get; set; }
        [DataMember] public string mkto_email { get; set; }

        public override string Key
        {
            get { return mkto_key_mkto.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public override string Bezeichnung
        {
            get { return mkto_name; }
        }
    }
}
