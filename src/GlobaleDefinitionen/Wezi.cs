/*
 * Serializable record of one wezi row; only the DataMember properties take part in data-contract
 * serialization, and unlike Weit or Wgru it overrides neither Key nor Bezeichnung.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Zuordnung (Tabelle wezi) einer Rechnungsposition (ivod/ivok/ivop) zu einer Wareneingangsposition (wkop/wpar/wpag).</summary>
    [DataContract]
    public class Wezi : AbbildungBasis
    {
        [DataMember] public short wezi_mandant { get; set; }
        [DataMember] public int wezi_key_wezi { get; set; }
        [DataMember] public int wezi_key_ivod { get; set; }
        [DataMember] public short wezi_key_ivok { get; set; }
        [DataMember] public int wezi_key_ivop { get; set; }
        [DataMember] public int wezi_key_wkop { get; set; }
        /// <summary>
        /// wezi_key_wpar is int while Wpag.wpag_key_wpar is short, and wezi_menge is int while
        /// wpag_menge is decimal, so comparing or copying between them needs a conversion.
        /// </summary>
        [DataMember] public int wezi_key_wpar { get; set; }
        [DataMember] public int wezi_key_wpag { get; set; }
        [DataMember] public int wezi_menge { get; set; }
        [DataMember] public decimal wezi_ek_brutto { get; set; }
        [DataMember] public decimal wezi_ek_netto { get; set; }
        [DataMember] public decimal wezi_anreizpraemie_betrag { get; set; }
        /// <summary>
        /// wezi_rechnungsdatum is not nullable, so when it is never set it is DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime wezi_rechnungsdatum { get; set; }
        [DataMember] public string wezi_rechnungsnr_lief { get; set; }
        [DataMember] public short wezi_editor { get; set; }
    }
}
