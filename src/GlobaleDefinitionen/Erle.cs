/*
 * Maps a row of table erle; the text code erle_erlebnis is its key.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Erlebnis (Tabelle erle).</summary>
    [DataContract]
    public class Erle : AbbildungBasis
    {
        [DataMember] public short erle_mandant { get; set; }
        [DataMember] public string erle_erlebnis { get; set; }
        [DataMember] public string erle_bez { get; set; }
        [DataMember] public short erle_editor { get; set; }
        [DataMember] public System.DateTime? erle_editdat { get; set; }

        public override string Key
        {
            // Key is the code string itself, not a numeric id.
            get { return erle_erlebnis; }
        }

        public override string Bezeichnung
        {
            // Display name is the description text.
            get { return erle_bez; }
        }
    }
}
