using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zusatzattribute einer Ausfuehrung (Tabelle attr).</summary>
    [DataContract]
    public class Attr : AbbildungBasis
    {
        [DataMember] public short attr_mandant { get; set; }
        [DataMember] public int attr_key_agru { get; set; }
        [DataMember] public byte attr_key_aaus { get; set; }
        [DataMember] public string attr_farb_bez { get; set; }
        [DataMember] public string attr_matr_bez { get; set; }
        [DataMember] public int? attr_bild_id { get; set; }
        [DataMember] public bool attr_oss { get; set; }
        [DataMember] public int? attr_geschlecht { get; set; }
        [DataMember] public bool attr_export_schuhe24 { get; set; }
        [DataMember] public bool attr_nos_faehig { get; set; }
        [DataMember] public string attr_eveinheit { get; set; }
        [DataMember] public string attr_wwsident { get; set; }
        [DataMember] public string attr_noei_eigenschaft { get; set; }
        [DataMember] public short attr_editor { get; set; }
        [DataMember] public DateTime? attr_editdat { get; set; }
        [DataMember] public bool attr_festpreis { get; set; }
        [DataMember] public bool attr_kein_etikett { get; set; }
        [DataMember] public int? attr_key_serv { get; set; }
        [DataMember] public int? attr_key_kond { get; set; }
        [DataMember] public bool attr_sortiert { get; set; }
        [DataMember] public int? attr_key_stkz { get; set; }
        [DataMember] public string attr_vedes_lieferantenanr { get; set; }
        [DataMember] public string attr_werbemittel { get; set; }
        [DataMember] public string attr_ek_abwicklung { get; set; }
    }
}
