using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine offene Dispo: eine Groesse (bpag_pos_ref) einer Filiale in einem offenen Auftrag (bkop_statuswe = 0) mit
    /// Restmenge bpag_menge - bpag_eing_menge &gt; 0, dazu Festsortiment (bafs), Auftragsartikel (bpar), Lieferant, Filiale und Groesse.
    /// Eine Zeile des Selects von OffeneDisposMapper, keine eigene Tabelle.
    /// </summary>
    [DataContract]
    public class OffeneDispos : AbbildungBasis
    {
        [DataMember] public short bpag_mandant { get; set; }
        [DataMember] public int bpag_bestnr { get; set; }
        [DataMember] public short bpag_lfd_nr { get; set; }
        [DataMember] public byte bpag_pos_ref { get; set; }
        [DataMember] public int bpag_key_fili { get; set; }
        [DataMember] public int bpag_key_agru { get; set; }
        [DataMember] public byte bpag_key_aaus { get; set; }
        [DataMember] public decimal bpag_menge { get; set; }
        [DataMember] public decimal? bpag_eing_menge { get; set; }
        [DataMember] public decimal bpag_ek { get; set; }
        [DataMember] public decimal bpag_ek_brutto { get; set; }
        [DataMember] public decimal bpag_vk_soll_brutto { get; set; }
        [DataMember] public string bafs_fs_name { get; set; }
        [DataMember] public int bafs_fs_nr { get; set; }
        [DataMember] public decimal? bafs_menge { get; set; }
        [DataMember] public string bpar_fs_eannr { get; set; }
        [DataMember] public int? bpar_fs_anzahl { get; set; }
        [DataMember] public DateTime? bpar_liefzeit { get; set; }
        [DataMember] public int bkop_key_lief { get; set; }
        [DataMember] public string bkop_Auftragsnr { get; set; }
        [DataMember] public string fili_kurz { get; set; }
        [DataMember] public decimal fili_fili { get; set; }
        [DataMember] public string lief_kurz { get; set; }
        [DataMember] public string grps_groesse { get; set; }
    }
}
