/*
 * Carries one return position row between layers as a data contract with one property per column.
 * Only members marked DataMember travel with DataContractSerializer, so a copy made by
 * ObjektKopierer or a WCF transfer keeps exactly these properties and drops anything else added to
 * the class. Nullable columns use nullable types so a missing value stays null instead of turning
 * into zero or a default date. RetourePosition extends this class with per-size quantities and
 * staff and branch names, and Key exposes the position's number as text.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Retourenposition (Tabelle rvwp). Hier nur die Spalten, die RvwpImplementation und die Kennzahlen brauchen.</summary>
    [DataContract]
    public class Rvwp : AbbildungBasis
    {
        /// <summary>
        /// Key below is built from rvwp_key_rvwp alone, so two rows with the same number under
        /// different mandants give the same Key text.
        /// </summary>
        [DataMember] public short rvwp_mandant { get; set; }
        [DataMember] public int rvwp_key_rvwp { get; set; }
        [DataMember] public int rvwp_key_agru { get; set; }
        [DataMember] public short rvwp_key_aaus { get; set; }
        [DataMember] public decimal rvwp_menge { get; set; }
        [DataMember] public string rvwp_retourennummer { get; set; }
        [DataMember] public int? rvwp_posnr { get; set; }
        [DataMember] public byte rvwp_status_lieferant { get; set; }
        [DataMember] public int? rvwp_key_wunsch { get; set; }
        [DataMember] public int? rvwp_key_guts { get; set; }
        [DataMember] public decimal rvwp_gutschriftswert { get; set; }
        [DataMember] public byte? rvwp_antwortart { get; set; }
        [DataMember] public DateTime? rvwp_anlagedatum { get; set; }
        [DataMember] public decimal rvwp_ek_netto { get; set; }
        [DataMember] public decimal rvwp_reparatur { get; set; }
        [DataMember] public decimal rvwp_sonstiges1 { get; set; }
        [DataMember] public decimal rvwp_sonstiges2 { get; set; }
        /// <summary>
        /// Nullable, so an unset shipping cost stays distinct from an entered cost of 0.
        /// </summary>
        [DataMember] public decimal? rvwp_versandkosten { get; set; }
        [DataMember] public int? rvwp_key_wo { get; set; }
        [DataMember] public int? rvwp_key_grund { get; set; }
        [DataMember] public DateTime? rvwp_erledigungsdatum { get; set; }
        [DataMember] public string rvwp_reva { get; set; }
        [DataMember] public DateTime? rvwp_we_datum { get; set; }
        [DataMember] public string rvwp_lieferscheinnummer { get; set; }
        [DataMember] public string rvwp_rechnungsnummer { get; set; }
        [DataMember] public string rvwp_bemerkung { get; set; }
        [DataMember] public bool rvwp_retoure { get; set; }
        [DataMember] public bool rvwp_reklamation { get; set; }
        [DataMember] public int rvwp_key_fili { get; set; }
        [DataMember] public int? rvwp_key_fili_bestand { get; set; }
        [DataMember] public byte rvwp_pos_ref { get; set; }
        [DataMember] public int rvwp_key_lief { get; set; }
        [DataMember] public int rvwp_key_pers { get; set; }
        [DataMember] public bool rvwp_kunde_hat_ersatz { get; set; }
        [DataMember] public string rvwp_ersatztext { get; set; }
        [DataMember] public decimal rvwp_ek_brutto { get; set; }
        [DataMember] public decimal rvwp_vk_ist_brutto { get; set; }
        [DataMember] public bool rvwp_vertrauenslimit { get; set; }
        [DataMember] public bool rvwp_bestand_reduzieren { get; set; }
        [DataMember] public bool rvwp_bestand_gebucht { get; set; }
        [DataMember] public int rvwp_key_rvwp_ursprung { get; set; }
        [DataMember] public int? rvwp_key_kund { get; set; }
        [DataMember] public string rvwp_bonnr { get; set; }
        [DataMember] public byte rvwp_status_kunde { get; set; }
        [DataMember] public DateTime? rvwp_kunde_veroeffentlicht_am { get; set; }
        [DataMember] public DateTime? rvwp_antwort_datum { get; set; }
        /// <summary>
        /// Holds a RetourenArten value, 0 for a supplier return and 1 for a warehouse return; the
        /// column is short while that enum is byte-based, so reading or writing it through the enum
        /// needs a cast.
        /// </summary>
        [DataMember] public short rvwp_retourenart { get; set; }
        [DataMember] public DateTime? rvwp_kaufdatum { get; set; }
        [DataMember] public short rvwp_anlageeditor { get; set; }
        [DataMember] public DateTime? rvwp_editdat { get; set; }
        [DataMember] public string rvwp_ruecksendenummer { get; set; }
        [DataMember] public decimal rvwp_kosten_mwst_proz { get; set; }
        [DataMember] public decimal rvwp_versandkosten_mwst_proz { get; set; }

        /// <summary>
        /// Overrides the base Key with the position number as a string, so rvwp_key_rvwp 4711
        /// yields "4711".
        /// </summary>
        public override string Key
        {
            get { return rvwp_key_rvwp.ToString(); }
        }
    }
}
