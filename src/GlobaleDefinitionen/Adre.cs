/*
 * Data contract for an adre row. Unlike most rows here it has no mandant column, and Key and
 * Bezeichnung are not overridden, so both return empty strings.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Adresse (Tabelle adre); ein Lieferant hat die Adresse mit seinem Schluessel.</summary>
    [DataContract]
    public class Adre : AbbildungBasis
    {
        /// <summary>
        /// For a supplier's address this equals the supplier's key.
        /// </summary>
        [DataMember] public int adre_key_adre { get; set; }
        /// <summary>
        /// Short codes; their values are not interpreted here.
        /// </summary>
        [DataMember] public short adre_ansart { get; set; }
        [DataMember] public short adre_typ { get; set; }
        [DataMember] public string adre_land { get; set; }
        [DataMember] public string adre_name1 { get; set; }
        [DataMember] public string adre_name2 { get; set; }
        [DataMember] public string adre_memo { get; set; }
        [DataMember] public short adre_editor { get; set; }
        [DataMember] public DateTime? adre_editdat { get; set; }
        [DataMember] public string adre_anrede { get; set; }
        [DataMember] public string adre_strasse { get; set; }
        /// <summary>
        /// Post-box fields are held apart from the street address, each with its own postcode and
        /// place field.
        /// </summary>
        [DataMember] public string adre_pofa { get; set; }
        [DataMember] public string adre_plz { get; set; }
        [DataMember] public string adre_plzpofa { get; set; }
        [DataMember] public string adre_ort { get; set; }
        [DataMember] public string adre_telefon { get; set; }
        [DataMember] public string adre_telefax { get; set; }
        [DataMember] public string adre_internet { get; set; }
        [DataMember] public string adre_email { get; set; }
        /// <summary>
        /// A numeric code kept next to the free text adre_anrede.
        /// </summary>
        [DataMember] public short adre_anre { get; set; }
        [DataMember] public string adre_titel { get; set; }
        [DataMember] public string adre_infix { get; set; }
        [DataMember] public string adre_pofa_ort { get; set; }
        [DataMember] public string adre_hausnummer { get; set; }
        [DataMember] public string adre_mobiltel { get; set; }
        [DataMember] public string adre_initials { get; set; }
        [DataMember] public short adre_kategorie { get; set; }
    }
}
