/*
 * Maps a row of table epza, which links a label barcode to an article barcode in one branch.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zuordnung eines elektronischen Preisetiketts (Etikettenbarcode) zu einem Artikelbarcode in einer Filiale (Tabelle epza).</summary>
    [DataContract]
    public class Epza : AbbildungBasis
    {
        [DataMember] public int epza_key_epza { get; set; }
        [DataMember] public string epza_barcode_etikett { get; set; }
        [DataMember] public string epza_barcode_artikel { get; set; }
        [DataMember] public int epza_key_agru { get; set; }
        [DataMember] public short epza_key_aaus { get; set; }
        [DataMember] public short epza_pos_ref { get; set; }
        [DataMember] public int epza_key_fili { get; set; }

        public override string Key
        {
            // The numeric key rendered as text to satisfy the string Key contract.
            get { return epza_key_epza.ToString(); }
        }

        public override string Bezeichnung
        {
            // The label barcode, not the article barcode, is shown as the display name.
            get { return epza_barcode_etikett; }
        }
    }
}
