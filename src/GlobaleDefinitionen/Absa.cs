/*
 * Data contract for an absa row whose Key and Bezeichnung return its code and text, so IAbbildung
 * consumers get both.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Absatz (Tabelle absa).</summary>
    [DataContract]
    public class Absa : AbbildungBasis
    {
        [DataMember] public short absa_mandant { get; set; }
        [DataMember] public string absa_absa { get; set; }
        [DataMember] public string absa_bez { get; set; }
        [DataMember] public short absa_editor { get; set; }
        [DataMember] public System.DateTime? absa_editdat { get; set; }

        /// <summary>
        /// Null when absa_absa was never set, unlike the base class's empty string.
        /// </summary>
        public override string Key
        {
            get { return absa_absa; }
        }

        public override string Bezeichnung
        {
            get { return absa_bez; }
        }
    }
}
