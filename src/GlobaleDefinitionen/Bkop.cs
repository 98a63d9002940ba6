/*
 * Maps one row of the supplier order head table bkop to a serializable object, keyed by
 * bkop_bestnr. The byte fields bkop_bestart, bkop_statusbest and bkop_statuswe share their
 * underlying type with the byte enums BkopBestart, BkopStatusbest and BkopStatuswe, so they
 * convert with a plain cast.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kopf einer Lieferantenbestellung (Tabelle bkop), Schluessel bkop_bestnr.</summary>
    [DataContract]
    public class Bkop : AbbildungBasis
    {
        [DataMember] public short bkop_mandant { get; set; }
        [DataMember] public int bkop_bestnr { get; set; }
        [DataMember] public int bkop_key_lief { get; set; }
        [DataMember] public string bkop_auftragsnr { get; set; }
        [DataMember] public byte bkop_bestart { get; set; }
        [DataMember] public byte bkop_statusbest { get; set; }
        [DataMember] public byte bkop_statuswe { get; set; }
        [DataMember] public DateTime? bkop_bestellt { get; set; }
        [DataMember] public bool bkop_filialauftrag { get; set; }
        [DataMember] public bool bkop_vorl_auftrag { get; set; }
        [DataMember] public string bkop_memo { get; set; }
        [DataMember] public short bkop_key_saison { get; set; }
        [DataMember] public int bkop_key_vert { get; set; }
        [DataMember] public string bkop_beig { get; set; }
        [DataMember] public byte? bkop_art_edi { get; set; }
        /// <summary>
        /// Nullable, unlike the other key fields, so an order can be stored without a delivery
        /// branch.
        /// </summary>
        [DataMember] public int? bkop_key_fili_lieferort { get; set; }
    }
}
