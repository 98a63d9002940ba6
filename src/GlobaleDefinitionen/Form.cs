/*
 * Maps a row of table form; form_form is the key and form_bez the display name.
 */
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
        [DataMember] public short form_editor { get; set; }
        [DataMember] public System.DateTime? form_editdat { get; set; }

        public override string Key
        {
            // Key is the form code string, not a numeric id.
            get { return form_form; }
        }

        public override string Bezeichnung
        {
            get { return form_bez; }
        }
    }
}
