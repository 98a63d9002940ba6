/*
 * Maps one bpag row as a serializable object. Bpla carries the same set of key fields, from bestnr
 * and lfd_nr through key_agru, key_aaus and key_fili to pos_ref, with the same types.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Dispo-Position einer Bestellung (Tabelle bpag): Bestellung bpag_bestnr, laufende Nummer bpag_lfd_nr,
    /// Artikel/Ausfuehrung, Filiale und Groesse (bpag_pos_ref), mit EK und der Konditionszuordnung bpag_key_akez.
    /// </summary>
    [DataContract]
    public class Bpag : AbbildungBasis
    {
        [DataMember] public short bpag_mandant { get; set; }
        [DataMember] public int bpag_bestnr { get; set; }
        /// <summary>
        /// A short here, while Bpar.bpar_lfd_nr is an int and BpagParameter.LfdNr is an int, so
        /// values coming from those need a narrowing cast.
        /// </summary>
        [DataMember] public short bpag_lfd_nr { get; set; }
        [DataMember] public int bpag_key_agru { get; set; }
        [DataMember] public byte bpag_key_aaus { get; set; }
        [DataMember] public int bpag_key_fili { get; set; }
        [DataMember] public byte bpag_pos_ref { get; set; }
        [DataMember] public decimal bpag_menge { get; set; }
        /// <summary>
        /// Nullable, unlike bpag_menge, so a position can lack a received quantity while its
        /// ordered quantity is always set.
        /// </summary>
        [DataMember] public decimal? bpag_eing_menge { get; set; }
        [DataMember] public decimal bpag_ek_brutto { get; set; }
        [DataMember] public decimal bpag_ek { get; set; }
        [DataMember] public decimal bpag_ek_kosten { get; set; }
        [DataMember] public decimal bpag_vk_soll_brutto { get; set; }
        /// <summary>
        /// The akez and prak keys are nullable, so a position can exist without either assignment.
        /// </summary>
        [DataMember] public int? bpag_key_akez { get; set; }
        [DataMember] public decimal bpag_ek_lief { get; set; }
        [DataMember] public decimal bpag_kurs { get; set; }
        [DataMember] public string bpag_waer { get; set; }
        [DataMember] public int? bpag_key_prak { get; set; }
    }
}
