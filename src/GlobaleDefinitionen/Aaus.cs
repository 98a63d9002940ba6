/*
 * Data contract for one aaus row, identified by mandant, article key and a byte-sized variant key,
 * so one article can have at most 256 variants. It holds code columns next to their text
 * counterparts, image data and NOS settings. Key and Bezeichnung are not overridden and return the
 * base class's empty string.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Ausfuehrung eines Artikels (Tabelle aaus): Farbe, Material, Form und die anderen Eigenschaften.</summary>
    [DataContract]
    public class Aaus : AbbildungBasis
    {
        [DataMember] public short aaus_mandant { get; set; }
        [DataMember] public int aaus_key_agru { get; set; }
        /// <summary>
        /// Byte, so the variant number ranges from 0 to 255.
        /// </summary>
        [DataMember] public byte aaus_key_aaus { get; set; }
        [DataMember] public string aaus_farbe { get; set; }
        [DataMember] public string aaus_matr { get; set; }
        [DataMember] public string aaus_form { get; set; }
        [DataMember] public string aaus_weite { get; set; }
        [DataMember] public string aaus_absa { get; set; }
        [DataMember] public string aaus_futter { get; set; }
        [DataMember] public string aaus_sohle { get; set; }
        [DataMember] public string aaus_lagerplatz { get; set; }
        /// <summary>
        /// Nullable, so it has three states: true, false and not set.
        /// </summary>
        [DataMember] public bool? aaus_nos_aktiv { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public DateTime? aaus_war_eing_dat { get; set; }
        /// <summary>
        /// Both index bounds are nullable bytes; null means no bound is stored.
        /// </summary>
        [DataMember] public byte? aaus_min_index { get; set; }
        [DataMember] public byte? aaus_max_index { get; set; }
        [DataMember] public string aaus_originalbild { get; set; }
        [DataMember] public int aaus_nos_mindestmenge { get; set; }
        [DataMember] public string aaus_ordernr { get; set; }
        [DataMember] public string aaus_katalognr { get; set; }
        /// <summary>
        /// Unlike aaus_nos_aktiv this flag is not nullable and defaults to false.
        /// </summary>
        [DataMember] public bool aaus_noos_nl { get; set; }
        [DataMember] public bool? aaus_onlineartikel { get; set; }
        [DataMember] public string aaus_imp_art { get; set; }
        [DataMember] public string aaus_herst_anr { get; set; }
        [DataMember] public short? aaus_aktion { get; set; }
        [DataMember] public DateTime? aaus_anlagedatum { get; set; }
        [DataMember] public short aaus_editor { get; set; }
        [DataMember] public DateTime? aaus_editdat { get; set; }
        /// <summary>Das Bild der Ausfuehrung, wie der Client es schickt (keine Spalte).</summary>
        [DataMember] public byte[] ArtikelImage { get; set; }
        /// <summary>
        /// Separate from the inherited Status, so the image can carry its own ElementStatus.
        /// </summary>
        [DataMember] public ElementStatus BildStatus { get; set; }
        /// <summary>
        /// The ...bez fields hold texts belonging to the code fields above, e.g. aaus_farbbez next
        /// to aaus_farbe.
        /// </summary>
        [DataMember] public string aaus_farbbez { get; set; }
        [DataMember] public string aaus_formbez { get; set; }
        [DataMember] public string aaus_futtbez { get; set; }
        [DataMember] public string aaus_lianr { get; set; }
        [DataMember] public string aaus_absabez { get; set; }
        [DataMember] public string aaus_matrbez { get; set; }
        [DataMember] public string aaus_sohlebez { get; set; }
        [DataMember] public string aaus_eigenschaft1 { get; set; }
        [DataMember] public string aaus_eigenschaft2 { get; set; }
        [DataMember] public decimal? aaus_abschlag { get; set; }
        [DataMember] public string aaus_lagernum { get; set; }
        [DataMember] public string aaus_post_it { get; set; }
    }
}
