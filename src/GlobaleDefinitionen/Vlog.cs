/*
 * Maps one row of the distribution change log. Its three position references are nullable, so a
 * row can fill either the dispo pair (vlog_bestnr, vlog_lfd_nr) or vlog_key_wpag and leave the
 * other empty. The new distribution key and the edit date are required, while the old key may be
 * null.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Das Protokoll der Verteilungsaenderungen (Tabelle vlog): Dispo-Position (bestnr, lfd_nr) oder Wareneingangsposition (key_wpag), alter und neuer Verteilschluessel.</summary>
    [DataContract]
    public class Vlog : AbbildungBasis
    {
        [DataMember] public short vlog_mandant { get; set; }
        [DataMember] public int vlog_key_vlog { get; set; }
        [DataMember] public int? vlog_bestnr { get; set; }
        [DataMember] public int? vlog_lfd_nr { get; set; }
        [DataMember] public int? vlog_key_wpag { get; set; }
        [DataMember] public int? vlog_key_vert_alt { get; set; }
        [DataMember] public int vlog_key_vert_neu { get; set; }
        [DataMember] public short vlog_editor { get; set; }
        [DataMember] public DateTime vlog_editdat { get; set; }
    }
}
