using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Marktplatz (Tabelle mapl).</summary>
    [DataContract]
    public class Mapl : AbbildungBasis
    {
        [DataMember] public int mapl_key_mapl { get; set; }
        [DataMember] public string mapl_bezeichnung { get; set; }
        [DataMember] public bool mapl_default_aktiv { get; set; }
        /// <summary>Nur bei den Marktplaetzen der Artikel: ob der Artikel dort aktiv ist, und welcher Artikel (aus ampl).</summary>
        [DataMember] public bool mapl_aktiv { get; set; }
        [DataMember] public int ampl_key_agru { get; set; }
    }
}
