/*
 * Maps a row of table futt; futt_futter is the key and futt_bez the display name.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Futter (Tabelle futt).</summary>
    [DataContract]
    public class Futt : AbbildungBasis
    {
        [DataMember] public short futt_mandant { get; set; }
        [DataMember] public string futt_futter { get; set; }
        [DataMember] public string futt_bez { get; set; }
        [DataMember] public short futt_editor { get; set; }
        [DataMember] public System.DateTime? futt_editdat { get; set; }

        public override string Key
        {
            // Key is the code string, not a numeric id.
            get { return futt_futter; }
        }

        public override string Bezeichnung
        {
            get { return futt_bez; }
        }
    }
}
