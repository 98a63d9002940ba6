/*
 * Maps a row of table farb; the code farb_farbe is its key and farb_bez its display name.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Farbe (Tabelle farb).</summary>
    [DataContract]
    public class Farb : AbbildungBasis
    {
        [DataMember] public short farb_mandant { get; set; }
        [DataMember] public string farb_farbe { get; set; }
        [DataMember] public string farb_bez { get; set; }
        /// <summary>
        /// A flag per row; nothing here prevents several rows from being marked standard.
        /// </summary>
        [DataMember] public bool farb_standard { get; set; }
        [DataMember] public short farb_editor { get; set; }
        [DataMember] public System.DateTime? farb_editdat { get; set; }

        public override string Key
        {
            // Key is the color code string.
            get { return farb_farbe; }
        }

        public override string Bezeichnung
        {
            get { return farb_bez; }
        }
    }
}
