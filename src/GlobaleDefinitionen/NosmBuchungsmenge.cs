/*
 * One size of a NOSM article, covering stock, min and max stock, purchase and sales prices, and
 * the proposed versus booked quantity. NosmArtikel sums these rows to get its proposal quantity
 * and its net purchase value.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Größe (PosRef) eines NOSM-Artikels: Bestand, Min/Max (abes), Preise (arek/arvk), Vorschlag und EDI (2) oder Papier (1).</summary>
    [DataContract]
    public class NosmBuchungsmenge
    {
        [DataMember] public int FiliKey { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public decimal Bestand { get; set; }
        [DataMember] public decimal? abes_min_best { get; set; }
        [DataMember] public decimal? abes_max_best { get; set; }
        /// <summary>
        /// The proposal and the booked quantity (Menge) are separate fields, and only
        /// Vorschlagsmenge feeds NosmArtikel's totals.
        /// </summary>
        [DataMember] public int Vorschlagsmenge { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public byte EdiArtikel { get; set; }
        [DataMember] public decimal? arek_brutto { get; set; }
        /// <summary>
        /// A null value counts as 0 in NosmArtikel.VorschlagEkNetto. Example: a proposal of 3 with
        /// no net price adds nothing to that value.
        /// </summary>
        [DataMember] public decimal? arek_netto { get; set; }
        [DataMember] public decimal? arek_ek_lief { get; set; }
        [DataMember] public decimal? arek_kurs { get; set; }
        [DataMember] public decimal arvk_vk_akt { get; set; }
        [DataMember] public decimal? arvk_vk_soll { get; set; }
    }
}
