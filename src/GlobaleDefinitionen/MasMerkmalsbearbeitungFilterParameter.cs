/*
 * A plain set of inputs for the MAS characteristic-editing search, carried across a data-contract
 * boundary. It contains no logic, so every property reaches the filter-building code as it was
 * set.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Eingaben der MAS-Suche (Merkmalsbearbeitung), aus denen die Filter der MAS-Uebersicht entstehen.</summary>
    [DataContract]
    public class MasMerkmalsbearbeitungFilterParameter
    {
        [DataMember] public string Belegnummer { get; set; }
        [DataMember] public string Bestellnummer { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public int KeyHersteller { get; set; }
        [DataMember] public short KeySaison { get; set; }
        [DataMember] public string Warengruppe { get; set; }
        [DataMember] public string Modell { get; set; }
        [DataMember] public string Handelmarke { get; set; }
        /// <summary>
        /// Both ends of the date range are nullable, so either end can be left unset.
        /// </summary>
        [DataMember] public DateTime? Von { get; set; }
        [DataMember] public DateTime? Bis { get; set; }
        [DataMember] public short KeyAuftragssaison { get; set; }
        [DataMember] public string Farbe { get; set; }
        /// <summary>
        /// Unlike the plain flags below, this one is nullable, so it can also express "no choice
        /// made" besides active or inactive.
        /// </summary>
        [DataMember] public bool? NosAktiv { get; set; }
        [DataMember] public bool NurArtikelMitBild { get; set; }
        [DataMember] public bool NurArtikelMitBestandOderDispo { get; set; }
        [DataMember] public int BestandMin { get; set; }
        /// <summary>
        /// A property of the same name also exists on MasDaten.
        /// </summary>
        [DataMember] public string SpaltenDefinition { get; set; }
    }
}
